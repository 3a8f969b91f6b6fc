// Stand-in for the iOS UIKit binding: UIResponder, the base of views, controllers and the application.
using System;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIResponder : NSObject
	{
		public UIResponder ()
		{
		}

		public UIResponder (IntPtr handle) : base (handle)
		{
		}
	}
}
