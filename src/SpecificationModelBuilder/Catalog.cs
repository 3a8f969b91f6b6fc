using System;
using MonoTouch.Design;

namespace SpecificationModelBuilder
{
	/// <summary>
	/// The Xcode version and host family whose designer specifications the process uses; chosen
	/// once at start.
	/// </summary>
	public static class Catalog
	{
		public static Version XcodeVersion { get; private set; }
		public static DeviceFamily Host { get; private set; }

		public static void SelectXcodeVersion (Version xcode, DeviceFamily host)
		{
			XcodeVersion = xcode;
			Host = host;
			LoggingService.LogInfo ("Using the specifications of Xcode {0} for {1}", xcode, host);
		}
	}
}
