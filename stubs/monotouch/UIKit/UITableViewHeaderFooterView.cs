// Stand-in for the iOS UIKit binding: UITableViewHeaderFooterView, the view a table makes for a section title.
using System;
using System.Drawing;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Only a content view and text label here; UIKit's also has a detail label and background
	/// view.
	/// </summary>
	public class UITableViewHeaderFooterView : UIView
	{
		UIView contentView;
		UILabel textLabel;

		public UITableViewHeaderFooterView ()
		{
		}

		public UITableViewHeaderFooterView (IntPtr handle) : base (handle)
		{
		}

		public UIView ContentView {
			get {
				if (contentView == null) {
					contentView = new UIView ();
					AddSubview (contentView);
				}
				return contentView;
			}
		}

		public UILabel TextLabel {
			get {
				if (textLabel == null) {
					textLabel = new UILabel { Font = UIFont.SystemFontOfSize (14), TextColor = UIColor.DarkGray };
					ContentView.AddSubview (textLabel);
				}
				return textLabel;
			}
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			var bounds = Bounds;
			ContentView.Frame = bounds;
			if (textLabel != null)
				textLabel.Frame = new RectangleF (15, 0, Math.Max (0, bounds.Width - 30), bounds.Height);
		}
	}
}
