// Stand-in for the iOS UIKit binding: UIButton, with titles, colours and images kept per control state.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Per-state titles, colours and images are kept in dictionaries, and a lookup for a state with
	/// no entry, or a null one, falls back to Normal. The Current properties read State through
	/// these lookups. Setting a title, image or font invalidates the intrinsic size, which is
	/// measured from the current title and image.
	/// </summary>
	public class UIButton : UIControl
	{
		readonly Dictionary<UIControlState, string> titles = new Dictionary<UIControlState, string> ();
		readonly Dictionary<UIControlState, UIColor> titleColors = new Dictionary<UIControlState, UIColor> ();
		readonly Dictionary<UIControlState, UIColor> titleShadowColors = new Dictionary<UIControlState, UIColor> ();
		readonly Dictionary<UIControlState, UIImage> images = new Dictionary<UIControlState, UIImage> ();
		readonly Dictionary<UIControlState, UIImage> backgroundImages = new Dictionary<UIControlState, UIImage> ();
		UIFont font = UIFont.SystemFontOfSize (15);

		public UIButton ()
		{
		}

		public UIButton (IntPtr handle) : base (handle)
		{
		}

		public UIButton (UIButtonType type)
		{
			ButtonType = type;
		}

		public static UIButton FromType (UIButtonType type)
		{
			return new UIButton (type);
		}

		// Settable so that buttonWithType: can give a button made from a handle its type.
		public UIButtonType ButtonType { get; internal set; }

		public UIFont Font {
			get { return font; }
			set {
				font = value ?? UIFont.SystemFontOfSize (15);
				InvalidateIntrinsicContentSize ();
			}
		}

		public UILineBreakMode LineBreakMode { get; set; }

		static T ForState<T> (Dictionary<UIControlState, T> values, UIControlState state) where T : class
		{
			T value;
			if (values.TryGetValue (state, out value) && value != null)
				return value;
			values.TryGetValue (UIControlState.Normal, out value);
			return value;
		}

		public void SetTitle (string title, UIControlState forState)
		{
			titles [forState] = title;
			InvalidateIntrinsicContentSize ();
		}

		public string Title (UIControlState state)
		{
			return ForState (titles, state);
		}

		public void SetTitleColor (UIColor color, UIControlState forState)
		{
			titleColors [forState] = color;
		}

		public UIColor TitleColor (UIControlState state)
		{
			return ForState (titleColors, state);
		}

		public void SetTitleShadowColor (UIColor color, UIControlState forState)
		{
			titleShadowColors [forState] = color;
		}

		public void SetImage (UIImage image, UIControlState forState)
		{
			images [forState] = image;
			InvalidateIntrinsicContentSize ();
		}

		public UIImage ImageForState (UIControlState state)
		{
			return ForState (images, state);
		}

		public void SetBackgroundImage (UIImage image, UIControlState forState)
		{
			backgroundImages [forState] = image;
		}

		public UIImage BackgroundImageForState (UIControlState state)
		{
			return ForState (backgroundImages, state);
		}

		public string CurrentTitle {
			get { return Title (State); }
		}

		// Without a colour of its own, a custom button's title is white and a system button's the tint.
		public UIColor CurrentTitleColor {
			get {
				var color = TitleColor (State);
				if (color != null)
					return color;
				return ButtonType == UIButtonType.Custom ? UIColor.White : TintColor;
			}
		}

		public UIImage CurrentImage {
			get { return ImageForState (State); }
		}

		public UIImage CurrentBackgroundImage {
			get { return BackgroundImageForState (State); }
		}

		// Title beside image, at least 30 points high as UIKit's buttons are.
		public override SizeF GetIntrinsicContentSize ()
		{
			var size = SizeF.Empty;
			var title = CurrentTitle;
			if (!string.IsNullOrEmpty (title))
				size = new NSString (title).StringSize (font);
			var image = CurrentImage ?? CurrentBackgroundImage;
			if (image != null)
				size = new SizeF (size.Width + image.Size.Width, Math.Max (size.Height, image.Size.Height));
			return new SizeF ((float) Math.Ceiling (size.Width), Math.Max (30, (float) Math.Ceiling (size.Height)));
		}

		public override SizeF SizeThatFits (SizeF size)
		{
			return GetIntrinsicContentSize ();
		}
	}
}
