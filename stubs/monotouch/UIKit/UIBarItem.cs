// Stand-in for the iOS UIKit binding: UIBarItem, the base of bar button and tab bar items, each drawn by a view of its own.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIBarItem : NSObject
	{
		string title;
		UIView itemView;

		public UIBarItem ()
		{
		}

		public UIBarItem (IntPtr handle) : base (handle)
		{
		}

		public string Title {
			get { return title; }
			set {
				title = value;
				var label = itemView as UIBarItemView;
				if (label != null)
					label.Text = value;
			}
		}

		public int Tag { get; set; }

		internal virtual float FontSize {
			get { return 17; }
		}

		// The view that draws the item: a custom view, else a view showing the title.
		[Export ("view")]
		public virtual UIView ItemView ()
		{
			if (itemView == null) {
				var view = new UIBarItemView { Text = title, Font = UIFont.SystemFontOfSize (FontSize), TextAlignment = UITextAlignment.Center };
				view.TextColor = view.TintColor;
				view.Frame = new RectangleF (PointF.Empty, view.SizeThatFits (SizeF.Empty));
				itemView = view;
			}
			return itemView;
		}
	}

	// The plain view a bar makes for an item that has no custom view: its title, with some room on each side.
	class UIBarItemView : UILabel
	{
		public UIBarItemView ()
		{
		}

		public UIBarItemView (IntPtr handle) : base (handle)
		{
		}

		public override SizeF SizeThatFits (SizeF size)
		{
			var text = MeasureText (0);
			return new SizeF (text.Width + 16, Math.Max (text.Height, 30));
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return SizeThatFits (SizeF.Empty);
		}
	}
}
