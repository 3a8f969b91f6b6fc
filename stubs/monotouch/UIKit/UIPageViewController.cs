// Stand-in for the iOS UIKit binding: UIPageViewController, showing one page, or two about a middle spine.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public delegate void UICompletionHandler (bool finished);

	public class UIPageViewController : UIViewController
	{
		UIPageViewControllerSpineLocation spineLocation = UIPageViewControllerSpineLocation.Min;

		public UIPageViewController ()
		{
		}

		public UIPageViewController (IntPtr handle) : base (handle)
		{
		}

		public UIPageViewController (UIPageViewControllerTransitionStyle style, UIPageViewControllerNavigationOrientation navigationOrientation, UIPageViewControllerSpineLocation spineLocation)
		{
			TransitionStyle = style;
			NavigationOrientation = navigationOrientation;
			this.spineLocation = spineLocation;
		}

		public UIPageViewControllerTransitionStyle TransitionStyle { get; private set; }

		public UIPageViewControllerNavigationOrientation NavigationOrientation { get; private set; }

		public UIPageViewControllerSpineLocation SpineLocation {
			get { return spineLocation; }
		}

		public UIPageViewControllerDelegate Delegate { get; set; }

		public void SetViewControllers (UIViewController [] viewControllers, UIPageViewControllerNavigationDirection direction, bool animated, UICompletionHandler completionHandler)
		{
			foreach (var vc in ChildViewControllers) {
				if (vc.IsViewLoaded)
					vc.View.RemoveFromSuperview ();
				vc.RemoveFromParentViewController ();
			}
			// Any number of controllers is accepted and the completion handler runs at once with
			// true, whereas UIKit raises an exception when the count does not fit the spine
			// location and calls the handler after the transition.
			foreach (var vc in viewControllers)
				AddChildViewController (vc);
			if (completionHandler != null)
				completionHandler (true);
		}

		public override void LoadView ()
		{
			View = new UILayoutContainerView { Owner = this, Frame = UIScreen.MainScreen.Bounds };
		}

		internal override void LayoutContainer (UIView container)
		{
			var bounds = container.Bounds;
			var pages = ChildViewControllers;
			var count = spineLocation == UIPageViewControllerSpineLocation.Mid ? Math.Min (2, pages.Length) : Math.Min (1, pages.Length);
			for (int i = 0; i < count; i++) {
				var view = pages [i].View;
				if (view.Superview != container)
					container.AddSubview (view);
				if (NavigationOrientation == UIPageViewControllerNavigationOrientation.Vertical)
					view.Frame = new RectangleF (0, i * bounds.Height / count, bounds.Width, bounds.Height / count);
				else
					view.Frame = new RectangleF (i * bounds.Width / count, 0, bounds.Width / count, bounds.Height);
				view.LayoutIfNeeded ();
			}
		}
	}

	public class UIPageViewControllerDelegate : NSObject
	{
		public UIPageViewControllerDelegate ()
		{
		}

		public UIPageViewControllerDelegate (IntPtr handle) : base (handle)
		{
		}

		public virtual UIPageViewControllerSpineLocation GetSpineLocation (UIPageViewController pageViewController, UIInterfaceOrientation orientation)
		{
			return pageViewController.SpineLocation;
		}
	}
}
