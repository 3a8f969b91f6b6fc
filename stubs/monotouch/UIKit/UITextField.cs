// Stand-in for the iOS UIKit binding: UITextField, its text, placeholder and traits as plain state.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UITextField : UIControl
	{
		/// <summary>
		/// The font is fixed at the 17-point system font here; UIKit's UITextField has a settable
		/// font property.
		/// </summary>
		UIFont font = UIFont.SystemFontOfSize (17);

		public UITextField ()
		{
		}

		public UITextField (IntPtr handle) : base (handle)
		{
		}

		[Export ("text")]
		public string Text { get; set; }

		public string Placeholder { get; set; }

		public UITextAutocapitalizationType AutocapitalizationType { get; set; }

		public bool AdjustsFontSizeToFitWidth { get; set; }

		public override SizeF GetIntrinsicContentSize ()
		{
			var text = string.IsNullOrEmpty (Text) ? Placeholder : Text;
			var size = new NSString (string.IsNullOrEmpty (text) ? " " : text).StringSize (font);
			return new SizeF ((float) Math.Ceiling (size.Width) + 14, Math.Max (30, (float) Math.Ceiling (size.Height) + 4));
		}
	}

	public class UITextView : UIScrollView
	{
		UIFont font = UIFont.SystemFontOfSize (12);

		public UITextView ()
		{
		}

		public UITextView (IntPtr handle) : base (handle)
		{
		}

		public UIFont Font {
			get { return font; }
			set { font = value ?? UIFont.SystemFontOfSize (12); }
		}
	}

	public class UISearchBar : UIView
	{
		public UISearchBar ()
		{
		}

		public UISearchBar (IntPtr handle) : base (handle)
		{
		}

		public string [] ScopeButtonTitles { get; set; }

		public bool ShowsScopeBar { get; set; }

		public UIColor BarTintColor { get; set; }

		public override UIColor BackgroundColor {
			// An unset background reads back as the bar tint or the toolbar's default color here,
			// whereas UIKit's backgroundColor stays nil until set.
			get { return base.BackgroundColor ?? BarTintColor ?? UIToolbar.DefaultBarColor; }
			set { base.BackgroundColor = value; }
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (NoIntrinsicMetric, ShowsScopeBar ? 88 : 44);
		}
	}
}
