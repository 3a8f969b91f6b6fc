// Stand-in for the iOS UIKit binding: UINavigationItem, the title and bar button items a navigation bar shows.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UINavigationItem : NSObject
	{
		string title;
		UIBarButtonItem [] leftBarButtonItems = new UIBarButtonItem [0];
		UIBarButtonItem [] rightBarButtonItems = new UIBarButtonItem [0];
		UIBarItemView defaultTitleView;

		public UINavigationItem ()
		{
		}

		public UINavigationItem (IntPtr handle) : base (handle)
		{
		}

		public string Title {
			get { return title; }
			set {
				title = value;
				if (defaultTitleView != null)
					defaultTitleView.Text = value;
			}
		}

		public UIView TitleView { get; set; }

		public UIBarButtonItem [] LeftBarButtonItems {
			get { return leftBarButtonItems; }
			set { leftBarButtonItems = value ?? new UIBarButtonItem [0]; }
		}

		public UIBarButtonItem [] RightBarButtonItems {
			get { return rightBarButtonItems; }
			set { rightBarButtonItems = value ?? new UIBarButtonItem [0]; }
		}

		public void SetLeftBarButtonItems (UIBarButtonItem [] items, bool animated)
		{
			LeftBarButtonItems = items;
		}

		public void SetRightBarButtonItems (UIBarButtonItem [] items, bool animated)
		{
			RightBarButtonItems = items;
		}

		// The view the bar shows as title: the title view, else a view with the title in bold.
		[Export ("_titleView")]
		public UIView CurrentTitleView ()
		{
			if (TitleView != null)
				return TitleView;
			if (defaultTitleView == null) {
				defaultTitleView = new UIBarItemView { Text = title, Font = UIFont.BoldSystemFontOfSize (17), TextAlignment = UITextAlignment.Center };
				defaultTitleView.Frame = new RectangleF (PointF.Empty, defaultTitleView.SizeThatFits (SizeF.Empty));
			}
			return defaultTitleView;
		}
	}
}
