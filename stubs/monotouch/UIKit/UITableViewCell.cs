// Stand-in for the iOS UIKit binding: UITableViewCell, a content view with the labels and image its style lays out.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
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

		// The content view leaves room for an accessory and for the table's separator line (half a point);
		// the labels are placed as the style places them.
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			var bounds = Bounds;
			var accessory = AccessoryView != null ? AccessoryView.Frame.Width + 15 : Accessory != UITableViewCellAccessory.None ? 33 : 0;
			var table = Superview as UITableView;
			var separator = table != null && table.SeparatorStyle != UITableViewCellSeparatorStyle.None ? 0.5f : 0;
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
			switch (style) {
			case UITableViewCellStyle.Subtitle:
				var textHeight = textLabel == null ? 0 : textLabel.SizeThatFits (SizeF.Empty).Height;
				var detailHeight = detailTextLabel == null ? 0 : detailTextLabel.SizeThatFits (SizeF.Empty).Height;
				var top = (content.Height - textHeight - detailHeight) / 2;
				if (textLabel != null)
					textLabel.Frame = new RectangleF (x, top, width, textHeight);
				if (detailTextLabel != null)
					detailTextLabel.Frame = new RectangleF (x, top + textHeight, width, detailHeight);
				break;
			case UITableViewCellStyle.Value1:
				var detailWidth = detailTextLabel == null ? 0 : Math.Min (width, detailTextLabel.SizeThatFits (SizeF.Empty).Width);
				if (textLabel != null)
					textLabel.Frame = new RectangleF (x, 0, Math.Max (0, width - detailWidth), content.Height);
				if (detailTextLabel != null)
					detailTextLabel.Frame = new RectangleF (x + width - detailWidth, 0, detailWidth, content.Height);
				break;
			case UITableViewCellStyle.Value2:
				if (textLabel != null)
					textLabel.Frame = new RectangleF (x, 0, 67, content.Height);
				if (detailTextLabel != null)
					detailTextLabel.Frame = new RectangleF (x + 73, 0, Math.Max (0, width - 73), content.Height);
				break;
			default:
				if (textLabel != null)
					textLabel.Frame = new RectangleF (x, 0, width, content.Height);
				break;
			}
		}
	}
}
