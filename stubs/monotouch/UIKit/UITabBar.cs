// Stand-in for the iOS UIKit binding: UITabBar, one view per item side by side across its width.
using System;
using System.Drawing;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Shows each item's view across the bar, each an equal share of its width.
	/// </summary>
	public class UITabBar : UIView
	{
		UITabBarItem [] items = new UITabBarItem [0];

		public UITabBar ()
		{
		}

		public UITabBar (IntPtr handle) : base (handle)
		{
		}

		// Bars are translucent unless told otherwise, as in UIKit.
		bool translucent = true;

		public bool Translucent {
			get { return translucent; }
			set { translucent = value; }
		}

		public UIColor BarTintColor { get; set; }

		public override UIColor BackgroundColor {
			get { return base.BackgroundColor ?? BarTintColor ?? UIToolbar.DefaultBarColor; }
			set { base.BackgroundColor = value; }
		}

		/// <summary>
		/// animated is ignored here, unlike UIKit, which animates.
		/// </summary>
		public void SetItems (UITabBarItem [] items, bool animated)
		{
			foreach (var item in this.items)
				if (item.ItemView ().Superview == this)
					item.ItemView ().RemoveFromSuperview ();
			this.items = items ?? new UITabBarItem [0];
			foreach (var item in this.items)
				AddSubview (item.ItemView ());
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (NoIntrinsicMetric, 49);
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			if (items.Length == 0)
				return;
			var bounds = Bounds;
			var width = bounds.Width / items.Length;
			for (int i = 0; i < items.Length; i++)
				items [i].ItemView ().Frame = new RectangleF (i * width, 0, width, bounds.Height);
		}
	}
}
