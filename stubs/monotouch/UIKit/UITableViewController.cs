// Stand-in for the iOS UIKit binding: UITableViewController, whose view is a table.
using System;

namespace MonoTouch.UIKit
{
	public class UITableViewController : UIViewController
	{
		public UITableViewController ()
		{
		}

		public UITableViewController (IntPtr handle) : base (handle)
		{
		}

		public override void LoadView ()
		{
			View = new UITableView (UIScreen.MainScreen.Bounds, UITableViewStyle.Plain);
		}
	}
}
