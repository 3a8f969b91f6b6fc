// Stand-in for the iOS UIKit binding: UIColor, a CGColor that can name its system colour.
using System;
using System.Collections.Generic;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Each colour wraps a CGColor, opaque black in device gray by default. Named class properties
	/// share one instance per name, made under a lock, and only those report SystemColorName; the
	/// factory methods leave it null.
	/// </summary>
	[Register ("UIColor")]
	public class UIColor : NSObject
	{
		CGColor cgColor = new CGColor (CGColorSpace.CreateDeviceGray (), new float [] { 0, 1 });
		string systemName;

		public UIColor ()
		{
		}

		public UIColor (IntPtr handle) : base (handle)
		{
		}

		public UIColor (float red, float green, float blue, float alpha)
		{
			cgColor = new CGColor (CGColorSpace.CreateDeviceRGB (), new float [] { red, green, blue, alpha });
		}

		UIColor (CGColor color, string name)
		{
			cgColor = color;
			systemName = name;
		}

		public CGColor CGColor {
			get { return cgColor; }
		}

		public static UIColor FromRGB (float red, float green, float blue)
		{
			return new UIColor (red, green, blue, 1);
		}

		public static UIColor FromRGBA (float red, float green, float blue, float alpha)
		{
			return new UIColor (red, green, blue, alpha);
		}

		public static UIColor FromWhiteAlpha (float white, float alpha)
		{
			return new UIColor (new CGColor (CGColorSpace.CreateDeviceGray (), new float [] { white, alpha }), null);
		}

		public static UIColor FromCGColor (CGColor color)
		{
			return new UIColor (color, null);
		}

		public void GetRGBA (out float red, out float green, out float blue, out float alpha)
		{
			cgColor.GetRGBA (out red, out green, out blue, out alpha);
		}

		public void SetFill ()
		{
			var context = UIGraphics.GetCurrentContext ();
			if (context != null)
				context.SetFillColor (cgColor);
		}

		public void SetStroke ()
		{
			var context = UIGraphics.GetCurrentContext ();
			if (context != null)
				context.SetStrokeColor (cgColor);
		}

		public void SetColor ()
		{
			SetFill ();
			SetStroke ();
		}

		[Export ("_systemColorName")]
		public NSString SystemColorName {
			get { return systemName == null ? null : new NSString (systemName); }
		}

		static Dictionary<string, UIColor> named = new Dictionary<string, UIColor> ();

		// Named colours are made once, as UIKit's class methods give one shared instance.
		static UIColor Named (string name, CGColorSpaceModel model, params float [] components)
		{
			lock (named) {
				UIColor color;
				if (!named.TryGetValue (name, out color)) {
					color = new UIColor (new CGColor (new CGColorSpace (model), components), name);
					named [name] = color;
				}
				return color;
			}
		}

		static UIColor NamedWhite (string name, float white, float alpha)
		{
			return Named (name, CGColorSpaceModel.Monochrome, white, alpha);
		}

		static UIColor NamedRgb (string name, float red, float green, float blue)
		{
			return Named (name, CGColorSpaceModel.RGB, red, green, blue, 1);
		}

		// A pattern colour gives the designer no components (it is written by its name); it fills with an average shade.
		static UIColor NamedPattern (string name, float red, float green, float blue)
		{
			return Named (name, CGColorSpaceModel.Pattern, red, green, blue, 1);
		}

		[Export ("blackColor")]
		public static UIColor Black {
			get { return NamedWhite ("blackColor", 0, 1); }
		}

		[Export ("darkGrayColor")]
		public static UIColor DarkGray {
			get { return NamedWhite ("darkGrayColor", 1 / 3f, 1); }
		}

		[Export ("lightGrayColor")]
		public static UIColor LightGray {
			get { return NamedWhite ("lightGrayColor", 2 / 3f, 1); }
		}

		[Export ("whiteColor")]
		public static UIColor White {
			get { return NamedWhite ("whiteColor", 1, 1); }
		}

		[Export ("grayColor")]
		public static UIColor Gray {
			get { return NamedWhite ("grayColor", 0.5f, 1); }
		}

		[Export ("greenColor")]
		public static UIColor Green {
			get { return NamedRgb ("greenColor", 0, 1, 0); }
		}

		[Export ("clearColor")]
		public static UIColor Clear {
			get { return NamedWhite ("clearColor", 0, 0); }
		}

		[Export ("darkTextColor")]
		public static UIColor DarkTextColor {
			get { return NamedWhite ("darkTextColor", 0, 1); }
		}

		[Export ("lightTextColor")]
		public static UIColor LightTextColor {
			get { return NamedWhite ("lightTextColor", 1, 0.6f); }
		}

		[Export ("groupTableViewBackgroundColor")]
		public static UIColor GroupTableViewBackgroundColor {
			get { return NamedRgb ("groupTableViewBackgroundColor", 0.937255f, 0.937255f, 0.956863f); }
		}

		[Export ("tableCellGroupedBackgroundColor")]
		public static UIColor TableCellGroupedBackgroundColor {
			get { return NamedWhite ("tableCellGroupedBackgroundColor", 1, 1); }
		}

		[Export ("viewFlipsideBackgroundColor")]
		public static UIColor ViewFlipsideBackgroundColor {
			get { return NamedPattern ("viewFlipsideBackgroundColor", 0.09f, 0.09f, 0.11f); }
		}

		[Export ("scrollViewTexturedBackgroundColor")]
		public static UIColor ScrollViewTexturedBackgroundColor {
			get { return NamedPattern ("scrollViewTexturedBackgroundColor", 0.43f, 0.44f, 0.47f); }
		}
	}
}
