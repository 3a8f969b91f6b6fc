using System;
using MonoTouch.Design;

namespace SpecificationModelBuilder
{
	/// <summary>
	/// The Xcode version and host family whose designer specifications the process uses, chosen
	/// once at start; nothing reads specifications here, so the choice is logged.
	/// </summary>
	public static class Catalog
	{
		public static void SelectXcodeVersion (Version xcode, DeviceFamily host)
		{
			LoggingService.LogInfo ("Using the specifications of Xcode {0} for {1}", xcode, host);
		}
	}
}
