// Stand-in for the iOS iAd binding: the banner view, which the designer shows as a placeholder.
using System;
using MonoTouch.UIKit;

namespace MonoTouch.iAd
{
	public class ADBannerView : UIView
	{
		public ADBannerView ()
		{
		}

		public ADBannerView (IntPtr handle) : base (handle)
		{
		}
	}
}
