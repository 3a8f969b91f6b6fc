// Stand-in for the iOS UIKit binding: the search controllers, which the designer only creates.
using System;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UISearchController : UIViewController
	{
		public UISearchController ()
		{
		}

		public UISearchController (IntPtr handle) : base (handle)
		{
		}
	}

	public class UISearchDisplayController : NSObject
	{
		public UISearchDisplayController ()
		{
		}

		public UISearchDisplayController (IntPtr handle) : base (handle)
		{
		}
	}
}
