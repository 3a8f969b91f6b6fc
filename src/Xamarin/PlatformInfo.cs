/*
 * Works out once, on first use, which platform the server runs on from the device's reported
 * system name, and maps that platform to a DeviceFamily.
 */
using System;
using MonoTouch.Design;
using MonoTouch.UIKit;

namespace Xamarin
{
	public enum PlatformName {
		iOS,
		TvOS,
		WatchOS,
	}

	/// <summary>
	/// The platform the server runs on, as the device reports it.
	/// </summary>
	public class PlatformInfo
	{
		static PlatformInfo host;

		public PlatformName Name { get; private set; }

		public static PlatformInfo Host {
			get {
				if (host == null) {
					var name = UIDevice.CurrentDevice.SystemName;
					// Any system name other than "tvOS" or "Watch OS" counts as iOS.
					host = new PlatformInfo {
						Name = name == "tvOS" ? PlatformName.TvOS : name == "Watch OS" ? PlatformName.WatchOS : PlatformName.iOS
					};
				}
				return host;
			}
		}
	}

	public static class PlatformNameExtensions
	{
		public static DeviceFamily ToDeviceFamily (this PlatformName name)
		{
			switch (name) {
			case PlatformName.TvOS:
				return DeviceFamily.AppleTV;
			case PlatformName.WatchOS:
				return DeviceFamily.WatchOS;
			// So any unrecognised system name ends up as iPhone.
			default:
				return DeviceFamily.iPhone;
			}
		}
	}
}
