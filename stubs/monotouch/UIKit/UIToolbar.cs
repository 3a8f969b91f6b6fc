// Stand-in for the iOS UIKit binding: UIToolbar, laying out one view per item from left to right.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIToolbar : UIView
	{
		internal static readonly UIColor DefaultBarColor = UIColor.FromRGBA (0.97f, 0.97f, 0.97f, 1f);
		UIBarButtonItem [] items = new UIBarButtonItem [0];

		public UIToolbar ()
		{
		}

		public UIToolbar (IntPtr handle) : base (handle)
		{
		}

		public UIColor BarTintColor { get; set; }

		public override UIColor BackgroundColor {
			// An unset background reads back as the bar tint or the default color here; UIKit's
			// backgroundColor stays nil until something sets it.
			get { return base.BackgroundColor ?? BarTintColor ?? DefaultBarColor; }
			set { base.BackgroundColor = value; }
		}

		public UIBarButtonItem [] Items {
			get { return items; }
			set { SetItems (value, false); }
		}

		// The item views are the last subviews, in item order.
		public void SetItems (UIBarButtonItem [] items, bool animated)
		{
			foreach (var item in this.items)
				if (item.ItemView ().Superview == this)
					item.ItemView ().RemoveFromSuperview ();
			this.items = items ?? new UIBarButtonItem [0];
			foreach (var item in this.items)
				AddSubview (item.ItemView ());
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (NoIntrinsicMetric, 44);
		}

		// Items 4 points apart; fixed spaces take their width and flexible spaces share what is left.
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			var bounds = Bounds;
			const float gap = 4;
			float used = gap, flexible = 0;
			foreach (var item in items) {
				if (item.IsFlexibleSpace)
					flexible++;
				else
					used += ItemWidth (item);
				used += gap;
			}
			var share = flexible == 0 ? 0 : Math.Max (0, (bounds.Width - used) / flexible);
			var x = gap;
			foreach (var item in items) {
				var view = item.ItemView ();
				var width = item.IsFlexibleSpace ? share : ItemWidth (item);
				var height = item.CustomView != null && !item.IsFixedSpace && view.Frame.Height > 0 ? Math.Min (view.Frame.Height, bounds.Height) : bounds.Height;
				view.Frame = new RectangleF (x, (bounds.Height - height) / 2, width, height);
				x += width + gap;
			}
		}

		static float ItemWidth (UIBarButtonItem item)
		{
			if (item.IsFixedSpace || item.Width > 0)
				return item.Width;
			var view = item.ItemView ();
			return item.CustomView != null ? view.Frame.Width : view.SizeThatFits (SizeF.Empty).Width;
		}

		[Export ("_frameOfBarButtonItem:")]
		public RectangleF FrameOfBarButtonItem (UIBarButtonItem item)
		{
			LayoutIfNeeded ();
			return item.ItemView ().Frame;
		}
	}
}
