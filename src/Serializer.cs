using System.IO;
using System.Xml.Linq;
using MonoTouch.Design.Server;

namespace MonoTouch.Design {
	/// <summary>
	/// Writes storyboard documents through XcodeStyleXmlWriter, so output follows that writer's
	/// formatting.
	/// </summary>
	public class Serializer
	{
		public static void Serialize (Storyboard storyboard, TextWriter writer)
		{
			var document = new XDocument (
				new XDeclaration ("1.0", "UTF-8", "no"),
				storyboard.Element
			);

			var xtw = new XcodeStyleXmlWriter (writer);
			document.Save (xtw);

			// Closing flushes the writer; without it buffered XML may never reach the text writer.
			xtw.Close ();
		}

		public static void Serialize (object thing, TextWriter writer, Storyboard context = null)
		{
			var xtw = new XcodeStyleXmlWriter (writer);

			// A model object is written as its current Element; anything else must be an XElement.
			var model = thing as ModelObject;
			var element = model != null ? model.Element : (XElement) thing;
			element.WriteTo (xtw);

			xtw.Close ();
		}
	}
}
