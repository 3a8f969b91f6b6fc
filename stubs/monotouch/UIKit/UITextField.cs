// Stand-in for the iOS UIKit binding: UITextField, its text, placeholder and traits as plain state.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UITextField : UIControl
	{
		UIFont font = UIFont.SystemFontOfSize (17);
		UIColor textColor = UIColor.Black;

		public UITextField ()
		{
		}

		public UITextField (IntPtr handle) : base (handle)
		{
		}

		public UITextField (RectangleF frame) : base (frame)
		{
		}

		[Export ("text")]
		public string Text { get; set; }

		public string Placeholder { get; set; }

		public UIFont Font {
			get { return font; }
			set { font = value ?? UIFont.SystemFontOfSize (17); }
		}

		public UIColor TextColor {
			get { return textColor; }
			set { textColor = value; }
		}

		public UITextAlignment TextAlignment { get; set; }

		public UITextBorderStyle BorderStyle { get; set; }

		public UITextAutocapitalizationType AutocapitalizationType { get; set; }

		public UIKeyboardType KeyboardType { get; set; }

		public bool SecureTextEntry { get; set; }

		public bool AdjustsFontSizeToFitWidth { get; set; }

		public float MinimumFontSize { get; set; }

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
		UIColor textColor = UIColor.Black;
		bool editable = true;
		bool selectable = true;

		public UITextView ()
		{
		}

		public UITextView (IntPtr handle) : base (handle)
		{
		}

		public UITextView (RectangleF frame) : base (frame)
		{
		}

		public string Text { get; set; }

		public UIFont Font {
			get { return font; }
			set { font = value ?? UIFont.SystemFontOfSize (12); }
		}

		public UIColor TextColor {
			get { return textColor; }
			set { textColor = value; }
		}

		public UITextAlignment TextAlignment { get; set; }

		public bool Editable {
			get { return editable; }
			set { editable = value; }
		}

		public bool Selectable {
			get { return selectable; }
			set { selectable = value; }
		}

		public UIDataDetectorType DataDetectorTypes { get; set; }

		public UITextAutocapitalizationType AutocapitalizationType { get; set; }

		public UIKeyboardType KeyboardType { get; set; }
	}

	public class UISearchBar : UIView
	{
		public UISearchBar ()
		{
		}

		public UISearchBar (IntPtr handle) : base (handle)
		{
		}

		public UISearchBar (RectangleF frame) : base (frame)
		{
		}

		public string Text { get; set; }

		public string Placeholder { get; set; }

		public string Prompt { get; set; }

		public string [] ScopeButtonTitles { get; set; }

		public bool ShowsScopeBar { get; set; }

		public bool ShowsCancelButton { get; set; }

		public UIBarStyle BarStyle { get; set; }

		public bool Translucent { get; set; }

		public UIColor BarTintColor { get; set; }

		public UITextAutocapitalizationType AutocapitalizationType { get; set; }

		public UIKeyboardType KeyboardType { get; set; }

		public override UIColor BackgroundColor {
			get { return base.BackgroundColor ?? BarTintColor ?? UIToolbar.DefaultBarColor; }
			set { base.BackgroundColor = value; }
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (NoIntrinsicMetric, ShowsScopeBar ? 88 : 44);
		}
	}
}
