// Stand-in for the iOS UIKit binding: UIViewController, which loads its view by sending loadView, and its containment.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.UIKit
{
	public class UIViewController : UIResponder
	{
		UIView view;
		UIViewController parent;
		readonly List<UIViewController> children = new List<UIViewController> ();
		UINavigationItem navigationItem;
		UITabBarItem tabBarItem;
		UILayoutGuideSupport topLayoutGuide;
		UILayoutGuideSupport bottomLayoutGuide;
		UIRectEdge edgesForExtendedLayout = UIRectEdge.All;
		UIBarButtonItem [] toolbarItems;

		public UIViewController ()
		{
		}

		public UIViewController (IntPtr handle) : base (handle)
		{
		}

		// A missing view is loaded by sending loadView, so that a swizzled implementation answers.
		public UIView View {
			get {
				if (view == null) {
					Messaging.void_objc_msgSend (Handle, Selector.GetHandle ("loadView"));
					if (view != null)
						ViewDidLoad ();
				}
				return view;
			}
			set { view = value; }
		}

		public bool IsViewLoaded {
			get { return view != null; }
		}

		[Export ("loadView")]
		public virtual void LoadView ()
		{
			View = new UIView (UIScreen.MainScreen.Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight };
		}

		public virtual void ViewDidLoad ()
		{
		}

		[Export ("title")]
		public string Title { get; set; }

		public UIRectEdge EdgesForExtendedLayout {
			get { return edgesForExtendedLayout; }
			set { edgesForExtendedLayout = value; }
		}

		public SizeF ContentSizeForViewInPopover { get; set; }

		// The items a navigation controller's toolbar shows while this controller is on top.
		public UIBarButtonItem [] ToolbarItems {
			get { return toolbarItems; }
			set { SetToolbarItems (value, false); }
		}

		public void SetToolbarItems (UIBarButtonItem [] items, bool animated)
		{
			toolbarItems = items;
			if (parent != null)
				parent.ChildrenChanged ();
		}

		public UIViewController [] ChildViewControllers {
			get { return children.ToArray (); }
		}

		public virtual void AddChildViewController (UIViewController childController)
		{
			if (childController == null || childController.parent == this)
				return;
			childController.RemoveFromParentViewController ();
			children.Add (childController);
			childController.parent = this;
			ChildrenChanged ();
		}

		public void RemoveFromParentViewController ()
		{
			var old = parent;
			if (old == null)
				return;
			old.children.Remove (this);
			parent = null;
			old.ChildrenChanged ();
		}

		internal virtual void ChildrenChanged ()
		{
			if (view == null)
				return;
			view.SetNeedsLayout ();
			var container = view as UILayoutContainerView;
			if (container != null && container.Owner == this)
				LayoutContainer (container);
		}

		// Lays out the views of a container controller; called by its container view's LayoutSubviews.
		internal virtual void LayoutContainer (UIView container)
		{
		}

		// How much of a view the status bar covers: its height less how far down the window the view's
		// top is (a view outside a window counts as at its top). Bars and guides make room for that much,
		// as in UIKit, so a view placed below the status bar (the legacy UI) gets none.
		internal static float StatusBarCover (UIView view)
		{
			var app = UIApplication.SharedApplication;
			if (app == null)
				return 0;
			return Math.Max (0, app.StatusBarFrame.Height - WindowY (view));
		}

		// How far down the window a view's top is.
		internal static float WindowY (UIView view)
		{
			float top = 0;
			for (var v = view; v != null && !(v is UIWindow); v = v.Superview)
				top += v.Frame.Y;
			return top;
		}

		T FindAncestor<T> () where T : UIViewController
		{
			for (var vc = parent; vc != null; vc = vc.parent) {
				var result = vc as T;
				if (result != null)
					return result;
			}
			return null;
		}

		public UINavigationController NavigationController {
			get { return FindAncestor<UINavigationController> (); }
		}

		public UITabBarController TabBarController {
			get { return FindAncestor<UITabBarController> (); }
		}

		public UINavigationItem NavigationItem {
			get {
				if (navigationItem == null)
					navigationItem = new UINavigationItem { Title = Title };
				return navigationItem;
			}
		}

		public UITabBarItem TabBarItem {
			get {
				if (tabBarItem == null)
					tabBarItem = new UITabBarItem { Title = Title };
				return tabBarItem;
			}
			set {
				tabBarItem = value;
				if (parent != null)
					parent.ChildrenChanged ();
			}
		}

		// The guides are as long as the bars (or the status bar) cover the view's top and bottom.
		public IUILayoutSupport TopLayoutGuide {
			get {
				if (topLayoutGuide == null)
					topLayoutGuide = new UILayoutGuideSupport { Controller = this, Top = true };
				return topLayoutGuide;
			}
		}

		public IUILayoutSupport BottomLayoutGuide {
			get {
				if (bottomLayoutGuide == null)
					bottomLayoutGuide = new UILayoutGuideSupport { Controller = this };
				return bottomLayoutGuide;
			}
		}
	}

	class UILayoutGuideSupport : NSObject, IUILayoutSupport
	{
		internal UIViewController Controller;
		internal bool Top;

		public UILayoutGuideSupport ()
		{
		}

		public UILayoutGuideSupport (IntPtr handle) : base (handle)
		{
		}

		public float Length {
			get {
				var view = Controller.View;
				if (!Top) {
					var tab = Controller.TabBarController;
					return tab == null ? 0 : Math.Max (0, UIViewController.WindowY (view) + view.Frame.Height - UIViewController.WindowY (tab.TabBar));
				}
				var nav = Controller.NavigationController;
				return nav != null && !nav.NavigationBarHidden ? Math.Max (0, nav.NavigationBar.Frame.Bottom - view.Frame.Y) : UIViewController.StatusBarCover (view);
			}
		}
	}

	// The view of a container controller: it hands its layout to the controller, at once when its size changes.
	class UILayoutContainerView : UIView
	{
		internal UIViewController Owner;

		public UILayoutContainerView ()
		{
		}

		public UILayoutContainerView (IntPtr handle) : base (handle)
		{
		}

		public override RectangleF Frame {
			get { return base.Frame; }
			set {
				base.Frame = value;
				if (Owner != null)
					Owner.LayoutContainer (this);
			}
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			if (Owner != null)
				Owner.LayoutContainer (this);
		}
	}
}
