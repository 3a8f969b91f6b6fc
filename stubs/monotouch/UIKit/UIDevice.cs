// Stand-in for the iOS UIKit binding: UIDevice, the simulated device named by SIMULATOR_MODEL_IDENTIFIER and SIMULATOR_RUNTIME_VERSION.
using System;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Model and version come from the simulator's environment; an AppleTV model still gets the
	/// Phone idiom, where UIKit on tvOS gives TV.
	/// </summary>
	[Register ("UIDevice")]
	public class UIDevice : NSObject
	{
		static UIDevice current;
		string model = Environment.GetEnvironmentVariable ("SIMULATOR_MODEL_IDENTIFIER") ?? "";
		string version = Environment.GetEnvironmentVariable ("SIMULATOR_RUNTIME_VERSION") ?? "9.3";

		public UIDevice ()
		{
		}

		public UIDevice (IntPtr handle) : base (handle)
		{
		}

		public static UIDevice CurrentDevice {
			get {
				if (current == null)
					current = new UIDevice ();
				return current;
			}
		}

		public string SystemName {
			get {
				if (model.StartsWith ("AppleTV", StringComparison.Ordinal))
					return "tvOS";
				if (model.StartsWith ("Watch", StringComparison.Ordinal))
					return "Watch OS";
				return "iPhone OS";
			}
		}

		public string SystemVersion {
			get { return version; }
		}

		public UIUserInterfaceIdiom UserInterfaceIdiom {
			get { return model.StartsWith ("iPad", StringComparison.Ordinal) ? UIUserInterfaceIdiom.Pad : UIUserInterfaceIdiom.Phone; }
		}

		[Export ("setOrientation:animated:")]
		void SetOrientation (UIDeviceOrientation value, bool animated)
		{
		}

		public bool CheckSystemVersion (int major, int minor)
		{
			Version v;
			if (!Version.TryParse (version.Contains (".") ? version : version + ".0", out v))
				return false;
			return v.Major > major || (v.Major == major && v.Minor >= minor);
		}
	}
}
