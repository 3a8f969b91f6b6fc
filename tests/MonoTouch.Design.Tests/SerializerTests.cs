/*
 * Checks that the serializer writes a storyboard back exactly as Xcode wrote it. This holds after
 * a full load by a session and after a bare parse. It also holds when a single scene is serialized
 * on its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MonoTouch.Design.Server;
using Xunit;

namespace MonoTouch.Design.Tests
{
	// Documents/Xcode.storyboard is written exactly as Xcode writes a storyboard.
	public class SerializerTests
	{
		static byte[] XcodeBytes ()
		{
			return File.ReadAllBytes (Path.Combine (AppContext.BaseDirectory, "Documents", "Xcode.storyboard"));
		}

		static byte[] Serialize (Storyboard storyboard)
		{
			var writer = new StringWriter ();
			Serializer.Serialize (storyboard, writer);
			// UTF8Encoding(false) writes no byte-order mark, so the bytes can match the file.
			return new UTF8Encoding (false).GetBytes (writer.ToString ());
		}

		[Fact]
		public void LoadedStoryboardComesBackByteForByte ()
		{
			TestEnvironment.Init ();
			var controller = new SessionController ("serializer");
			var storyboard = (Storyboard) controller.LoadFullXml (TestEnvironment.Document ("Xcode.storyboard"));
			Assert.NotNull (storyboard.Scenes [0].ViewController.RenderedImage);

			// Comparing as strings first gives a readable difference on failure; the byte
			// comparison then also catches encoding differences.
			Assert.Equal (Encoding.UTF8.GetString (XcodeBytes ()), Encoding.UTF8.GetString (Serialize (storyboard)));
			Assert.Equal (XcodeBytes (), Serialize (storyboard));
		}

		[Fact]
		public void ParsedStoryboardComesBackAndASceneAlone ()
		{
			var storyboard = (Storyboard) new Parser ().Parse (TestEnvironment.Document ("Xcode.storyboard"), DeviceFamily.iPhone);
			Assert.Equal (XcodeBytes (), Serialize (storyboard));

			// The scene's lines of the document, moved out by its depth (two levels of four spaces).
			var lines = Encoding.UTF8.GetString (XcodeBytes ()).Split ('\n');
			var first = Array.FindIndex (lines, l => l.TrimStart ().StartsWith ("<scene "));
			var last = Array.FindIndex (lines, l => l.TrimStart () == "</scene>");
			// Takes the first scene's lines from "<scene " through "</scene>" and drops eight
			// leading characters from each, so "        <scene …" becomes "<scene …".
			var expected = string.Join ("\n", lines.Skip (first).Take (last - first + 1).Select (l => l.Substring (8)));

			var writer = new StringWriter ();
			// Only the first scene is written, with its storyboard passed as the third argument.
			Serializer.Serialize (storyboard.Scenes [0], writer, storyboard);
			Assert.Equal (expected, writer.ToString ());
		}
	}
}
