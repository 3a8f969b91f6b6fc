// Stand-in for the iOS UIKit binding: UINavigationController, a stack of controllers under a navigation bar.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MonoTouch.UIKit
{
	public class UINavigationController : UIViewController
	{
		readonly List<UIViewController> stack = new List<UIViewController> ();
		readonly UINavigationBar navigationBar = new UINavigationBar ();
		readonly UIToolbar toolbar = new UIToolbar { Hidden = true };
		bool navigationBarHidden;
		bool toolbarHidden = true;

		public UINavigationController ()
		{
		}

		public UINavigationController (IntPtr handle) : base (handle)
		{
		}

		public UINavigationController (UIViewController rootViewController)
		{
			PushViewController (rootViewController, false);
		}

		public UINavigationBar NavigationBar {
			get { return navigationBar; }
		}

		public UIToolbar Toolbar {
			get { return toolbar; }
		}

		public bool NavigationBarHidden {
			get { return navigationBarHidden; }
			set {
				navigationBarHidden = value;
				ChildrenChanged ();
			}
		}

		public bool ToolbarHidden {
			get { return toolbarHidden; }
			set {
				toolbarHidden = value;
				ChildrenChanged ();
			}
		}

		public UIViewController TopViewController {
			get { return stack.Count == 0 ? null : stack [stack.Count - 1]; }
		}

		public void PushViewController (UIViewController viewController, bool animated)
		{
			// The animated flag is ignored, and a controller already on the stack is added again,
			// whereas UIKit animates the push and raises an exception when the same controller is
			// pushed twice.
			stack.Add (viewController);
			navigationBar.PushNavigationItem (viewController.NavigationItem, false);
			AddChildViewController (viewController);
		}

		internal override void ChildrenChanged ()
		{
			var top = TopViewController;
			if (top != null && top.ToolbarItems != null && top.ToolbarItems != toolbar.Items)
				toolbar.SetItems (top.ToolbarItems, false);
			base.ChildrenChanged ();
		}

		public override void LoadView ()
		{
			View = new UILayoutContainerView { Owner = this, Frame = UIScreen.MainScreen.Bounds };
		}

		// The bar sits below the part of the status bar that covers the view, the toolbar at the bottom, and the top controller's view between them.
		internal override void LayoutContainer (UIView container)
		{
			var bounds = container.Bounds;
			float top = 0, bottom = bounds.Height;
			navigationBar.Hidden = navigationBarHidden;
			toolbar.Hidden = toolbarHidden;
			if (!navigationBarHidden) {
				var y = StatusBarCover (container);
				var height = navigationBar.Frame.Height > 0 ? navigationBar.Frame.Height : 44;
				navigationBar.Frame = new RectangleF (0, y, bounds.Width, height);
				top = y + height;
			}
			if (!toolbarHidden) {
				var height = toolbar.Frame.Height > 0 ? toolbar.Frame.Height : 44;
				toolbar.Frame = new RectangleF (0, bounds.Height - height, bounds.Width, height);
				bottom = bounds.Height - height;
			}
			foreach (var vc in stack)
				if (vc != TopViewController && vc.IsViewLoaded && vc.View.Superview == container)
					vc.View.RemoveFromSuperview ();
			if (TopViewController != null) {
				var view = TopViewController.View;
				if (view.Superview != container)
					container.InsertSubview (view, 0);
				// Under a translucent bar the view reaches the top; a scroll view is then inset by the bar.
				var under = navigationBar.Translucent && (TopViewController.EdgesForExtendedLayout & UIRectEdge.Top) != 0 ? top : 0;
				view.Frame = new RectangleF (0, top - under, bounds.Width, Math.Max (0, bottom - top + under));
				var scroll = view as UIScrollView;
				// The offset is set back to the top on every layout pass here, whereas UIKit keeps
				// the user's scroll position once it has set the inset.
				if (scroll != null && under > 0) {
					scroll.ContentInset = new UIEdgeInsets (under, 0, scroll.ContentInset.Bottom, 0);
					scroll.ContentOffset = new PointF (0, -under);
				}
				view.LayoutIfNeeded ();
			}
			if (navigationBar.Superview != container)
				container.AddSubview (navigationBar);
			if (toolbar.Superview != container)
				container.AddSubview (toolbar);
			navigationBar.LayoutIfNeeded ();
			toolbar.LayoutIfNeeded ();
		}
	}
}
