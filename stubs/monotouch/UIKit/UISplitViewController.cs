// Stand-in for the iOS UIKit binding: UISplitViewController, a master beside a detail on wide screens.
using System;
using System.Drawing;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Of the display modes only PrimaryHidden changes this stub's layout; UIKit also honours
	/// others, such as PrimaryOverlay, which floats the master over the detail.
	/// </summary>
	public class UISplitViewController : UIViewController
	{
		public UISplitViewController ()
		{
		}

		public UISplitViewController (IntPtr handle) : base (handle)
		{
		}

		public UIViewController [] ViewControllers {
			get { return ChildViewControllers; }
			set {
				foreach (var vc in ChildViewControllers)
					vc.RemoveFromParentViewController ();
				if (value != null)
					foreach (var vc in value)
						AddChildViewController (vc);
			}
		}

		public UISplitViewControllerDisplayMode PreferredDisplayMode { get; set; }

		public override void LoadView ()
		{
			View = new UILayoutContainerView { Owner = this, Frame = UIScreen.MainScreen.Bounds };
		}

		// The master (first child) is 320 points wide beside the detail on screens of iPad width, unless hidden.
		internal override void LayoutContainer (UIView container)
		{
			var children = ChildViewControllers;
			if (children.Length == 0)
				return;
			var bounds = container.Bounds;
			var master = children [0];
			var detail = children [children.Length - 1];
			var showMaster = children.Length == 1 || (bounds.Width >= 768 && PreferredDisplayMode != UISplitViewControllerDisplayMode.PrimaryHidden);
			var masterWidth = children.Length == 1 ? bounds.Width : 320;
			if (showMaster) {
				if (master.View.Superview != container)
					container.AddSubview (master.View);
				master.View.Frame = new RectangleF (0, 0, masterWidth, bounds.Height);
				master.View.LayoutIfNeeded ();
			} else if (master.IsViewLoaded && master.View.Superview == container) {
				master.View.RemoveFromSuperview ();
			}
			if (detail != master) {
				if (detail.View.Superview != container)
					container.AddSubview (detail.View);
				var x = showMaster ? masterWidth + 1 : 0;
				detail.View.Frame = new RectangleF (x, 0, bounds.Width - x, bounds.Height);
				detail.View.LayoutIfNeeded ();
			}
		}
	}
}
