// Stand-in for the iOS UIKit binding: UIScreen, the simulated device's main screen (320x568 points, 768x1024 on iPad).
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	[Register ("UIScreen")]
	public class UIScreen : NSObject
	{
		static UIScreen main;

		public UIScreen ()
		{
		}

		public UIScreen (IntPtr handle) : base (handle)
		{
		}

		public static UIScreen MainScreen {
			get {
				if (main == null)
					main = new UIScreen ();
				return main;
			}
		}

		public RectangleF Bounds {
			get {
				if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
					return new RectangleF (0, 0, 768, 1024);
				return new RectangleF (0, 0, 320, 568);
			}
		}
	}
}
