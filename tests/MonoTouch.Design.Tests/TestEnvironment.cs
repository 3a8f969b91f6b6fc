using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

// The tests share the process-wide runtime, window and image manager, so they run one at a time.
[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

namespace MonoTouch.Design.Tests
{
	// Points the session at the stand-in Xcode install and the build output, as the README's start command does.
	public static class TestEnvironment
	{
		static readonly string root = FindRoot ();

		public static string Root {
			get { return root; }
		}

		// Builds with an artifacts path outside the repo are found from this source file's folder.
		static string FindRoot ()
		{
			return FindRoot (AppContext.BaseDirectory) ?? FindRoot (SourceDirectory ());
		}

		static string SourceDirectory ([CallerFilePath] string path = null)
		{
			return Path.GetDirectoryName (path);
		}

		static string FindRoot (string start)
		{
			var dir = new DirectoryInfo (start);
			while (dir != null && !File.Exists (Path.Combine (dir.FullName, "MonoTouch.Design.slnx")))
				dir = dir.Parent;
			return dir == null ? null : dir.FullName;
		}

		public static void Init ()
		{
			Environment.SetEnvironmentVariable ("XCODE_APP_ROOT", Path.Combine (root, "stubs", "Xcode.app"));
			Environment.SetEnvironmentVariable ("MONOTOUCH_ASSEMBLY_ROOT", AppContext.BaseDirectory);
		}

		public static XElement Document (string name)
		{
			return XElement.Load (Path.Combine (AppContext.BaseDirectory, "Documents", name));
		}
	}
}
