// Stand-in for the iOS UIKit binding: UITabBarController, its children shown one at a time above a tab bar.
using System;
using System.Drawing;

namespace MonoTouch.UIKit
{
	public class UITabBarController : UIViewController
	{
		readonly UITabBar tabBar = new UITabBar ();
		int selectedIndex;

		public UITabBarController ()
		{
		}

		public UITabBarController (IntPtr handle) : base (handle)
		{
		}

		public UITabBar TabBar {
			get { return tabBar; }
		}

		public int SelectedIndex {
			get { return selectedIndex; }
			set {
				selectedIndex = value;
				ChildrenChanged ();
			}
		}

		public UIViewController SelectedViewController {
			get {
				var children = ChildViewControllers;
				return selectedIndex >= 0 && selectedIndex < children.Length ? children [selectedIndex] : null;
			}
			set { SelectedIndex = Array.IndexOf (ChildViewControllers, value); }
		}

		internal override void ChildrenChanged ()
		{
			var children = ChildViewControllers;
			var items = new UITabBarItem [children.Length];
			for (int i = 0; i < items.Length; i++)
				items [i] = children [i].TabBarItem;
			// Every child's item goes on the bar, whereas UIKit on iPhone shows at most five and
			// puts the rest behind a More tab.
			tabBar.SetItems (items, false);
			base.ChildrenChanged ();
		}

		public override void LoadView ()
		{
			var view = new UILayoutContainerView { Owner = this, Frame = UIScreen.MainScreen.Bounds };
			view.AddSubview (tabBar);
			View = view;
		}

		internal override void LayoutContainer (UIView container)
		{
			var bounds = container.Bounds;
			var height = tabBar.Frame.Height > 0 ? tabBar.Frame.Height : 49;
			tabBar.Frame = new RectangleF (0, bounds.Height - height, bounds.Width, height);
			if (tabBar.Superview != container)
				container.AddSubview (tabBar);
			tabBar.LayoutIfNeeded ();
			var selected = SelectedViewController;
			foreach (var vc in ChildViewControllers) {
				if (vc == selected || !vc.IsViewLoaded || vc.View.Superview != container)
					continue;
				vc.View.RemoveFromSuperview ();
			}
			if (selected != null) {
				var view = selected.View;
				if (view.Superview != container)
					container.InsertSubviewBelow (view, tabBar);
				// Under a translucent bar the view reaches the bottom; a scroll view is then inset by the bar.
				var under = tabBar.Translucent && (selected.EdgesForExtendedLayout & UIRectEdge.Bottom) != 0 ? height : 0;
				view.Frame = new RectangleF (0, 0, bounds.Width, Math.Max (0, bounds.Height - height + under));
				var scroll = view as UIScrollView;
				if (scroll != null && under > 0)
					scroll.ContentInset = new UIEdgeInsets (scroll.ContentInset.Top, 0, under, 0);
				view.LayoutIfNeeded ();
			}
		}
	}
}
