// Stand-in for the iOS UIKit binding: UINavigationBar, showing its top item's bar button items and title.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MonoTouch.UIKit
{
	public class UINavigationBar : UIView
	{
		readonly List<UINavigationItem> items = new List<UINavigationItem> ();
		readonly List<UIView> shownViews = new List<UIView> ();

		public UINavigationBar ()
		{
		}

		public UINavigationBar (IntPtr handle) : base (handle)
		{
		}

		// Bars are translucent unless told otherwise, as in UIKit.
		bool translucent = true;

		public bool Translucent {
			get { return translucent; }
			set { translucent = value; }
		}

		public UIColor BarTintColor { get; set; }

		public UIStringAttributes TitleTextAttributes { get; set; }

		public override UIColor BackgroundColor {
			get { return base.BackgroundColor ?? BarTintColor ?? UIToolbar.DefaultBarColor; }
			set { base.BackgroundColor = value; }
		}

		public UINavigationItem TopItem {
			get { return items.Count == 0 ? null : items [items.Count - 1]; }
		}

		public void SetItems (UINavigationItem [] items, bool animated)
		{
			this.items.Clear ();
			if (items != null)
				this.items.AddRange (items);
			SetNeedsLayout ();
		}

		/// <summary>
		/// The animated flag is ignored here, and the change shows at the next layout without
		/// animation.
		/// </summary>
		public void PushNavigationItem (UINavigationItem item, bool animated)
		{
			items.Add (item);
			SetNeedsLayout ();
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (NoIntrinsicMetric, 44);
		}

		// Left items from the left edge, right items from the right edge, 8 points apart; the title centred.
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			foreach (var view in shownViews)
				if (view.Superview == this)
					view.RemoveFromSuperview ();
			shownViews.Clear ();
			var top = TopItem;
			if (top == null)
				return;
			var bounds = Bounds;
			float left = 8, right = bounds.Width - 8;
			// Only the top item is shown, so earlier items give no back button here, whereas UIKit
			// shows one for the item below when the top item has no left items.
			foreach (var item in top.LeftBarButtonItems) {
				var view = Show (item.ItemView (), item);
				view.Frame = new RectangleF (left, (bounds.Height - view.Frame.Height) / 2, view.Frame.Width, view.Frame.Height);
				left += view.Frame.Width + 8;
			}
			foreach (var item in top.RightBarButtonItems) {
				var view = Show (item.ItemView (), item);
				right -= view.Frame.Width;
				view.Frame = new RectangleF (right, (bounds.Height - view.Frame.Height) / 2, view.Frame.Width, view.Frame.Height);
				right -= 8;
			}
			var title = Show (top.CurrentTitleView (), null);
			var size = title.Frame.Size;
			var x = Math.Max (left, Math.Min ((bounds.Width - size.Width) / 2, right - size.Width));
			title.Frame = new RectangleF (x, (bounds.Height - size.Height) / 2, Math.Min (size.Width, Math.Max (0, right - x)), size.Height);
		}

		UIView Show (UIView view, UIBarButtonItem item)
		{
			var size = view.Frame.Size;
			if (item != null && item.CustomView == null)
				size = view.SizeThatFits (SizeF.Empty);
			if (item != null && item.Width > 0)
				size.Width = item.Width;
			view.Frame = new RectangleF (view.Frame.Location, new SizeF (size.Width, Math.Min (size.Height, Bounds.Height)));
			AddSubview (view);
			shownViews.Add (view);
			return view;
		}
	}
}
