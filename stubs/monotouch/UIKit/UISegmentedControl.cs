// Stand-in for the iOS UIKit binding: UISegmentedControl, one container view per segment holding its title or image (the info view).
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Each segment's title or image sits in its own container subview, kept in the same order as
	/// the segment list. The animated flag of both InsertSegment overloads is ignored here, whereas
	/// UIKit can animate an insertion.
	/// </summary>
	public class UISegmentedControl : UIControl
	{
		class Segment
		{
			public UIView Container;
			public UIView Info;
			public float Width;
			public SizeF ContentOffset;
		}

		readonly List<Segment> segments = new List<Segment> ();
		int selectedSegment = -1;

		public UISegmentedControl ()
		{
		}

		public UISegmentedControl (IntPtr handle) : base (handle)
		{
		}

		public UISegmentedControlStyle ControlStyle { get; set; }

		public int SelectedSegment {
			get { return selectedSegment; }
			set {
				selectedSegment = value;
				SetNeedsLayout ();
			}
		}

		public void InsertSegment (string title, int pos, bool animated)
		{
			var label = new UILabel { Text = title, Font = UIFont.SystemFontOfSize (13), TextAlignment = UITextAlignment.Center };
			Insert (label, pos);
		}

		public void InsertSegment (UIImage image, int pos, bool animated)
		{
			Insert (new UIImageView (image), pos);
		}

		void Insert (UIView info, int pos)
		{
			var segment = new Segment { Container = new UIView (), Info = info };
			segment.Container.AddSubview (info);
			pos = Math.Max (0, Math.Min (pos, segments.Count));
			segments.Insert (pos, segment);
			InsertSubview (segment.Container, pos);
			InvalidateIntrinsicContentSize ();
		}

		public void SetWidth (float width, int segment)
		{
			segments [segment].Width = width;
			SetNeedsLayout ();
		}

		public void SetContentOffset (SizeF offset, int segment)
		{
			segments [segment].ContentOffset = offset;
			SetNeedsLayout ();
		}

		[Export ("infoViewForSegment:")]
		public UIView InfoViewForSegment (int segment)
		{
			return segment >= 0 && segment < segments.Count ? segments [segment].Info : null;
		}

		static SizeF InfoSize (Segment segment)
		{
			var size = segment.Info.SizeThatFits (SizeF.Empty);
			var image = segment.Info as UIImageView;
			if (image != null && image.Image != null)
				size = image.Image.Size;
			return size;
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			float width = 0;
			foreach (var segment in segments)
				width += segment.Width > 0 ? segment.Width : InfoSize (segment).Width + 20;
			return new SizeF (width, 28);
		}

		// Segments of a given width keep it; the others share the rest equally. Info views are centred.
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			if (segments.Count == 0)
				return;
			var bounds = Bounds;
			Layer.BorderWidth = 1;
			Layer.BorderColor = TintColor.CGColor;
			Layer.CornerRadius = 4;
			float fixedWidth = 0;
			int autoCount = 0;
			foreach (var segment in segments) {
				if (segment.Width > 0)
					fixedWidth += segment.Width;
				else
					autoCount++;
			}
			var share = autoCount == 0 ? 0 : Math.Max (0, (bounds.Width - fixedWidth) / autoCount);
			float x = 0;
			for (int i = 0; i < segments.Count; i++) {
				var segment = segments [i];
				var width = segment.Width > 0 ? segment.Width : share;
				segment.Container.Frame = new RectangleF (x, 0, width, bounds.Height);
				var size = InfoSize (segment);
				size = new SizeF (Math.Min (size.Width, width), Math.Min (size.Height, bounds.Height));
				segment.Info.Frame = new RectangleF ((width - size.Width) / 2 + segment.ContentOffset.Width, (bounds.Height - size.Height) / 2 + segment.ContentOffset.Height, size.Width, size.Height);
				var label = segment.Info as UILabel;
				if (label != null)
					label.TextColor = i == selectedSegment ? UIColor.White : TintColor;
				segment.Container.BackgroundColor = i == selectedSegment ? TintColor : null;
				x += width;
			}
		}
	}
}
