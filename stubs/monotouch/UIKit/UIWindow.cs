// Stand-in for the iOS UIKit binding: UIWindow, which shows its root view controller's view.
using System;
using System.Collections.Generic;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIWindow : UIView
	{
		static readonly List<UIWindow> windows = new List<UIWindow> ();
		static UIWindow keyWindow;
		UIViewController rootViewController;

		/// <summary>
		/// A new window starts visible here, since hidden defaults to false; in UIKit a window
		/// stays hidden until shown.
		/// </summary>
		public UIWindow ()
		{
		}

		public UIWindow (IntPtr handle) : base (handle)
		{
		}

		internal static UIWindow KeyWindow {
			get { return keyWindow; }
		}

		// The root controller's view fills the window and follows its size.
		public UIViewController RootViewController {
			get { return rootViewController; }
			set {
				if (rootViewController != null && rootViewController.IsViewLoaded && rootViewController.View.Superview == this)
					rootViewController.View.RemoveFromSuperview ();
				rootViewController = value;
				if (value == null)
					return;
				var view = value.View;
				view.Frame = Bounds;
				view.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
				AddSubview (view);
				view.LayoutIfNeeded ();
			}
		}

		public void MakeKeyWindow ()
		{
			keyWindow = this;
			if (!windows.Contains (this))
				windows.Add (this);
		}

		public void MakeKeyAndVisible ()
		{
			Hidden = false;
			MakeKeyWindow ();
		}

		[Export ("allWindowsIncludingInternalWindows:onlyVisibleWindows:")]
		public static NSArray AllWindows (bool includeInternalWindows, bool onlyVisibleWindows)
		{
			return NSArray.FromNSObjects (windows.FindAll (w => !onlyVisibleWindows || !w.Hidden).ToArray ());
		}
	}
}
