// Stand-in for the iOS UIKit binding: UILabel, text with a font, colour and alignment, sized by measuring its text.
using System;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UILabel : UIView
	{
		string text;
		NSAttributedString attributedText;
		UIFont font = UIFont.SystemFontOfSize (17);
		UIColor textColor = UIColor.Black;
		UILineBreakMode lineBreakMode = UILineBreakMode.TailTruncation;
		int lines = 1;

		public UILabel ()
		{
		}

		public UILabel (IntPtr handle) : base (handle)
		{
		}

		public UILabel (RectangleF frame) : base (frame)
		{
		}

		[Export ("text")]
		public string Text {
			get { return text; }
			set {
				text = value;
				InvalidateIntrinsicContentSize ();
			}
		}

		// Shown as its plain text, in the label's font and colour.
		public NSAttributedString AttributedText {
			get { return attributedText; }
			set {
				attributedText = value;
				Text = value == null ? null : string.Concat (value.runs.Select (r => r.Key));
			}
		}

		[Export ("font")]
		public UIFont Font {
			get { return font; }
			set {
				font = value ?? UIFont.SystemFontOfSize (17);
				InvalidateIntrinsicContentSize ();
			}
		}

		[Export ("textColor")]
		public UIColor TextColor {
			get { return textColor; }
			set { textColor = value ?? UIColor.Black; }
		}

		public UIColor HighlightedTextColor { get; set; }

		public UITextAlignment TextAlignment { get; set; }

		public UILineBreakMode LineBreakMode {
			get { return lineBreakMode; }
			set { lineBreakMode = value; }
		}

		public UIBaselineAdjustment BaselineAdjustment { get; set; }

		[Export ("numberOfLines")]
		public int Lines {
			get { return lines; }
			set { lines = value; }
		}

		public bool AdjustsFontSizeToFitWidth { get; set; }

		public float PreferredMaxLayoutWidth { get; set; }

		// One line is as wide as the text; more lines wrap at the preferred width, or the given one.
		internal SizeF MeasureText (float width)
		{
			if (string.IsNullOrEmpty (text))
				return SizeF.Empty;
			var ns = new NSString (text);
			var size = lines == 1 || width <= 0 ? ns.StringSize (font) : ns.StringSize (font, new SizeF (width, float.MaxValue));
			return new SizeF ((float) Math.Ceiling (size.Width), (float) Math.Ceiling (size.Height));
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return MeasureText (PreferredMaxLayoutWidth);
		}

		public override SizeF SizeThatFits (SizeF size)
		{
			return MeasureText (size.Width);
		}
	}
}
