// Stand-in for the iOS AVKit binding: the player view controller, which keeps its own view.
using System;
using MonoTouch.UIKit;

namespace MonoTouch.AVKit
{
	public class AVPlayerViewController : UIViewController
	{
		public AVPlayerViewController ()
		{
		}

		public AVPlayerViewController (IntPtr handle) : base (handle)
		{
		}
	}
}
