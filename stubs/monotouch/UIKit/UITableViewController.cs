// Stand-in for the iOS UIKit binding: UITableViewController, whose view is a table.
using System;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UITableViewController : UIViewController
	{
		UITableViewStyle style;

		public UITableViewController ()
		{
		}

		public UITableViewController (IntPtr handle) : base (handle)
		{
		}

		public UITableViewController (UITableViewStyle style)
		{
			this.style = style;
		}

		public UITableView TableView {
			get { return View as UITableView; }
			set { View = value; }
		}

		public bool ClearsSelectionOnViewWillAppear { get; set; }

		public override void LoadView ()
		{
			View = new UITableView (UIScreen.MainScreen.Bounds, style);
		}
	}
}
