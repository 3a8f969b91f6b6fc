// Stand-in for the iOS UIKit binding: UITableViewCell, a content view with the labels and image its style lays out.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Labels and image are made on first access and placed by style in LayoutSubviews.
	/// EditingAccessory, SelectionStyle, HidesAccessoryWhenEditing and IndentationWidth are only
	/// stored and do not affect this stub's layout or look, whereas UIKit uses them when editing,
	/// selecting and indenting.
	/// </summary>
	public class UITableViewCell : UIView
	{
		UITableViewCellStyle style;
		UIView contentView;
		UILabel textLabel;
		UILabel detailTextLabel;
		UIImageView imageView;
		float indentationWidth = 10;

		public UITableViewCell ()
		{
		}

		public UITableViewCell (IntPtr handle) : base (handle)
		{
		}

		public UITableViewCell (UITableViewCellStyle style, string reuseIdentifier)
		{
			this.style = style;
			ReuseIdentifier = reuseIdentifier;
		}

		[Export ("initWithFrame:reuseIdentifier:")]
		public UITableViewCell InitWithFrame (RectangleF frame, NSString reuseIdentifier)
		{
			Frame = frame;
			ReuseIdentifier = reuseIdentifier == null ? null : reuseIdentifier.ToString ();
			return this;
		}

		[Export ("style")]
		public UITableViewCellStyle Style {
			get { return style; }
		}

		public string ReuseIdentifier { get; private set; }

		// Unset, a cell is white, as in UIKit since iOS 7.
		public override UIColor BackgroundColor {
			get { return base.BackgroundColor ?? UIColor.White; }
			set { base.BackgroundColor = value; }
		}

		public UITableViewCellAccessory Accessory { get; set; }

		public UITableViewCellAccessory EditingAccessory { get; set; }

		public UITableViewCellSelectionStyle SelectionStyle { get; set; }

		[Export ("hidesAccessoryWhenEditing")]
		public bool HidesAccessoryWhenEditing { get; set; }

		public float IndentationWidth {
			get { return indentationWidth; }
			set { indentationWidth = value; }
		}

		public UIView AccessoryView { get; set; }

		public UIView ContentView {
			get {
				if (contentView == null) {
					contentView = new UIView (Bounds);
					InsertSubview (contentView, 0);
				}
				return contentView;
			}
		}

		public UILabel TextLabel {
			get {
				if (textLabel == null) {
					textLabel = new UILabel ();
					if (style == UITableViewCellStyle.Value2) {
						textLabel.Font = UIFont.BoldSystemFontOfSize (12);
						textLabel.TextAlignment = UITextAlignment.Right;
					}
					ContentView.AddSubview (textLabel);
				}
				return textLabel;
			}
		}

		// A default cell has no detail label, as in UIKit.
		public UILabel DetailTextLabel {
			get {
				if (detailTextLabel == null && style != UITableViewCellStyle.Default) {
					detailTextLabel = new UILabel ();
					if (style == UITableViewCellStyle.Value1)
						detailTextLabel.TextColor = UIColor.Gray;
					else
						detailTextLabel.Font = UIFont.SystemFontOfSize (12);
					ContentView.AddSubview (detailTextLabel);
				}
				return detailTextLabel;
			}
		}

		public UIImageView ImageView {
			get {
				if (imageView == null) {
					imageView = new UIImageView ();
					ContentView.AddSubview (imageView);
				}
				return imageView;
			}
		}

		// The content view leaves room for an accessory and for the separator line (half a point) unless the table has none;
		// the labels are placed as the style places them.
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			var bounds = Bounds;
			// A standard accessory only reserves 33 points here and this class adds no view for
			// it, whereas UIKit shows the chevron, checkmark or button the value names.
			var accessory = AccessoryView != null ? AccessoryView.Frame.Width + 15 : Accessory != UITableViewCellAccessory.None ? 33 : 0;
			var table = Superview as UITableView;
			var separator = table == null || table.SeparatorStyle != UITableViewCellSeparatorStyle.None ? 0.5f : 0;
			ContentView.Frame = new RectangleF (0, 0, Math.Max (0, bounds.Width - accessory), Math.Max (0, bounds.Height - separator));
			if (AccessoryView != null) {
				if (AccessoryView.Superview != this)
					AddSubview (AccessoryView);
				var size = AccessoryView.Frame.Size;
				AccessoryView.Frame = new RectangleF (bounds.Width - 15 - size.Width, (bounds.Height - size.Height) / 2, size.Width, size.Height);
			}
			var content = ContentView.Bounds;
			float x = 15;
			if (imageView != null && imageView.Image != null) {
				var size = imageView.Image.Size;
				imageView.Frame = new RectangleF (15, (content.Height - size.Height) / 2, size.Width, size.Height);
				x += size.Width + 15;
			}
			var width = Math.Max (0, content.Width - x - 15);
			// The labels of the detail styles take their text's size, centred vertically, as in UIKit.
			var text = Fit (textLabel, width);
			var detail = Fit (detailTextLabel, width);
			switch (style) {
			case UITableViewCellStyle.Subtitle:
				var top = (content.Height - text.Height - detail.Height) / 2;
				Place (textLabel, x, top, text);
				Place (detailTextLabel, x, top + text.Height, detail);
				break;
			case UITableViewCellStyle.Value1:
				Place (textLabel, x, (content.Height - text.Height) / 2, new SizeF (Math.Min (text.Width, width - detail.Width), text.Height));
				Place (detailTextLabel, x + width - detail.Width, (content.Height - detail.Height) / 2, detail);
				break;
			case UITableViewCellStyle.Value2:
				Place (textLabel, x, (content.Height - text.Height) / 2, new SizeF (91, text.Height));
				detail = Fit (detailTextLabel, width - 97);
				Place (detailTextLabel, x + 97, (content.Height - detail.Height) / 2, detail);
				break;
			default:
				if (textLabel != null)
					textLabel.Frame = new RectangleF (x, 0, width, content.Height);
				break;
			}
		}

		static SizeF Fit (UILabel label, float width)
		{
			if (label == null)
				return SizeF.Empty;
			var size = label.SizeThatFits (SizeF.Empty);
			return new SizeF (Math.Max (0, Math.Min (size.Width, width)), size.Height);
		}

		static void Place (UILabel label, float x, float y, SizeF size)
		{
			if (label != null)
				label.Frame = new RectangleF (new PointF (x, y), size);
		}
	}
}
