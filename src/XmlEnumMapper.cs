/*
 * Converts between enum values and the strings used for them in XML documents. XmlToEnumMap is a
 * table of special cases, keyed by enum type and XML string, whose values are enum member names.
 * The static constructor inverts that table into EnumToXmlMap, so editing the one table updates
 * both directions. Any value not in the table falls back to changing the case of its first letter.
 * Line-break modes have their own switch-based pair of conversions, which fall back to the generic
 * methods.
 */
using System;
using System.Collections.Generic;

namespace MonoTouch.Design {
	public static class XmlEnumMapper {

		static readonly Dictionary<Tuple<Type, string>, string> EnumToXmlMap = new Dictionary<Tuple<Type, string>, string>();
		static readonly Dictionary<Tuple<Type, string>, string> XmlToEnumMap = CreateXmlToEnumMap();

		/// <summary>
		/// The field initializer for XmlToEnumMap runs before this body, so the table is already
		/// filled when it is inverted here. Two XML strings for the same type that map to one
		/// member name would make Add throw, and the type would then fail to initialize.
		/// </summary>
		static XmlEnumMapper ()
		{
			foreach (var p in XmlToEnumMap)
				EnumToXmlMap.Add (Tuple.Create (p.Key.Item1, p.Value), p.Key.Item2);
		}

		static Dictionary<Tuple<Type, string>, string> CreateXmlToEnumMap ()
		{
			// Each entry maps a type and its XML spelling to a member name. For example,
			// (UIViewAutoresizing, "flexibleMinX") maps to "FlexibleLeftMargin". The names come
			// from ToString, so Enum.Parse can turn them back into values.
			var map = new Dictionary<Tuple<Type, string>, string> () {
				{ Tuple.Create (typeof(UIKit.UITableViewCellSeparatorStyle), "default"), UIKit.UITableViewCellSeparatorStyle.SingleLine.ToString () },
				
				{ Tuple.Create (typeof(UIKit.UIStatusBarStyle), "blackTranslucent"), UIKit.UIStatusBarStyle.BlackTranslucent.ToString () },
				{ Tuple.Create (typeof(UIKit.UIStatusBarStyle), "blackOpaque"), UIKit.UIStatusBarStyle.BlackOpaque.ToString () },
				{ Tuple.Create (typeof (UIKit.UIStatusBarStyle), "lightContent"), UIKit.UIStatusBarStyle.LightContent.ToString () },

				{ Tuple.Create (typeof (UIKit.UITableViewCellStyle), "IBUITableViewCellStyleDefault"), UIKit.UITableViewCellStyle.Default.ToString () },
				{ Tuple.Create (typeof (UIKit.UITableViewCellStyle), "IBUITableViewCellStyleSubtitle"), UIKit.UITableViewCellStyle.Subtitle.ToString () },
				{ Tuple.Create (typeof (UIKit.UITableViewCellStyle), "IBUITableViewCellStyleValue1"), UIKit.UITableViewCellStyle.Value1.ToString () },
				{ Tuple.Create (typeof (UIKit.UITableViewCellStyle), "IBUITableViewCellStyleValue2"), UIKit.UITableViewCellStyle.Value2.ToString () },

				{ Tuple.Create (typeof(UIKit.UIViewAutoresizing), "flexibleMinX"), UIKit.UIViewAutoresizing.FlexibleLeftMargin.ToString() },
				{ Tuple.Create (typeof(UIKit.UIViewAutoresizing), "flexibleMaxX"), UIKit.UIViewAutoresizing.FlexibleRightMargin.ToString() },
				{ Tuple.Create (typeof(UIKit.UIViewAutoresizing), "flexibleMinY"), UIKit.UIViewAutoresizing.FlexibleTopMargin.ToString() },
				{ Tuple.Create (typeof(UIKit.UIViewAutoresizing), "flexibleMaxY"), UIKit.UIViewAutoresizing.FlexibleBottomMargin.ToString() },
				{ Tuple.Create (typeof(UIKit.UIViewAutoresizing), "heightSizable"), UIKit.UIViewAutoresizing.FlexibleHeight.ToString() },
				{ Tuple.Create (typeof(UIKit.UIViewAutoresizing), "widthSizable"), UIKit.UIViewAutoresizing.FlexibleWidth.ToString() },

				{ Tuple.Create (typeof(UIKit.UIViewContentMode), "TopLeft"), UIKit.UIViewContentMode.TopLeft.ToString () },
				{ Tuple.Create (typeof(UIKit.UIViewContentMode), "TopRight"), UIKit.UIViewContentMode.TopRight.ToString () },
				{ Tuple.Create (typeof(UIKit.UIViewContentMode), "BottomLeft"), UIKit.UIViewContentMode.BottomLeft.ToString () },
				{ Tuple.Create (typeof(UIKit.UIViewContentMode), "BottomRight"), UIKit.UIViewContentMode.BottomRight.ToString () },
				
				{ Tuple.Create (typeof(UIKit.UIKeyboardType), "alphabet"), UIKit.UIKeyboardType.ASCIICapable.ToString () },
				{ Tuple.Create (typeof(UIKit.UIKeyboardType), "URL"), UIKit.UIKeyboardType.Url.ToString () },

				{ Tuple.Create (typeof(MonoTouch.Design.DeviceTrait), "iOS.CocoaTouch"), "Phone" },
				{ Tuple.Create (typeof(MonoTouch.Design.DeviceTrait), "iOS.CocoaTouch.iPad"), "Pad" },
				
				{ Tuple.Create (typeof(UIKit.UIControlState), "disabled"),    UIKit.UIControlState.Disabled.ToString () },
				{ Tuple.Create (typeof(UIKit.UIControlState), "highlighted"), UIKit.UIControlState.Highlighted.ToString () },
				{ Tuple.Create (typeof(UIKit.UIControlState), "normal"),      UIKit.UIControlState.Normal.ToString () },
				{ Tuple.Create (typeof(UIKit.UIControlState), "selected"),    UIKit.UIControlState.Selected.ToString () },

				{ Tuple.Create (typeof (GLKit.GLKViewDrawableDepthFormat), "16"),   GLKit.GLKViewDrawableDepthFormat.Format16.ToString () },
				{ Tuple.Create (typeof (GLKit.GLKViewDrawableDepthFormat), "24"),   GLKit.GLKViewDrawableDepthFormat.Format24.ToString () },
				{ Tuple.Create (typeof (GLKit.GLKViewDrawableMultisample), "4X"),   GLKit.GLKViewDrawableMultisample.Sample4x.ToString () },
				{ Tuple.Create (typeof (GLKit.GLKViewDrawableStencilFormat), "none"), GLKit.GLKViewDrawableStencilFormat.FormatNone.ToString () },
				{ Tuple.Create (typeof (GLKit.GLKViewDrawableStencilFormat), "8"),    GLKit.GLKViewDrawableStencilFormat.Format8.ToString () },
				
				{ Tuple.Create (typeof (AVFoundation.AVLayerVideoGravity), "AVLayerVideoGravityResizeAspect"),     AVFoundation.AVLayerVideoGravity.ResizeAspect.ToString () },
				{ Tuple.Create (typeof (AVFoundation.AVLayerVideoGravity), "AVLayerVideoGravityResizeAspectFill"), AVFoundation.AVLayerVideoGravity.ResizeAspectFill.ToString () },
				{ Tuple.Create (typeof (AVFoundation.AVLayerVideoGravity), "AVLayerVideoGravityResize"),           AVFoundation.AVLayerVideoGravity.Resize.ToString () },
			};
			return map;
		}

		public static object XmlToEnum (Type enumType, string value)
		{
			try {
				string result;
				// A value found in the table is parsed from its mapped name; for example,
				// "lightContent" becomes "LightContent". Any other value is only recapitalized, so
				// "center" becomes "Center". A name that is not a member makes Enum.Parse throw.
				if (XmlToEnumMap.TryGetValue (Tuple.Create (enumType, value), out result))
					return Enum.Parse (enumType, result);
				else
					return Enum.Parse (enumType, FromXmlCasing (value));
			}
			catch (Exception ex) {
				// Every failure, including an empty value that FromXmlCasing cannot index, is
				// written to the console and then rethrown with its stack trace kept.
				Console.WriteLine (ex);
				throw;
			}
		}

		/// <summary>
		/// Handles the paragraph-style spellings of line-break modes directly. Any other string
		/// goes through the generic path; for example, "wordWrap" is recapitalized to "WordWrap"
		/// and still parses.
		/// </summary>
		public static UIKit.UILineBreakMode LineBreakEnumFromParagraphStyle (this string value)
		{			
			switch (value) {
			case "wordWrapping":
				return UIKit.UILineBreakMode.WordWrap;
			case "truncatingHead":
				return UIKit.UILineBreakMode.HeadTruncation;
			case "truncatingMiddle":
				return UIKit.UILineBreakMode.MiddleTruncation;
			case "truncatingTail":
				return UIKit.UILineBreakMode.TailTruncation;
			case "clipping":
				return UIKit.UILineBreakMode.Clip;
			case "charWrapping":
				return UIKit.UILineBreakMode.CharacterWrap;
			}
			return XmlToEnum<UIKit.UILineBreakMode>(value);
		}

		/// <summary>
		/// Reverses LineBreakEnumFromParagraphStyle for the six named modes. Any other value goes
		/// to EnumToXml, which recapitalizes it because the table has no UILineBreakMode entries.
		/// </summary>
		public static string ParagraphStyleLineBreakEnumToXml (UIKit.UILineBreakMode value)
		{			
			switch (value) {
			case UIKit.UILineBreakMode.WordWrap:
				return "wordWrapping";
			case UIKit.UILineBreakMode.HeadTruncation:
				return "truncatingHead";
			case UIKit.UILineBreakMode.MiddleTruncation:
				return "truncatingMiddle";
			case UIKit.UILineBreakMode.TailTruncation:
				return "truncatingTail";
			case UIKit.UILineBreakMode.Clip:
				return "clipping";
			case UIKit.UILineBreakMode.CharacterWrap:
				return "charWrapping";
			default:
				return EnumToXml(value);
			}
		}

		public static T XmlToEnum<T> (string value)
		{
			// The cast unboxes the parsed value, so T must be exactly the enum type passed to the
			// lookup.
			return (T)XmlToEnum (typeof(T), value);
		}

		public static string EnumToXml (Enum value)
		{
			string result;
			// The key uses the runtime enum type and the member name. For example,
			// UIKeyboardType.Url finds "URL", while UIStatusBarStyle.Default is not in the table
			// and becomes "default".
			if (EnumToXmlMap.TryGetValue (Tuple.Create (value.GetType (), value.ToString ()), out result))
				return result;
			else
				return ToXmlCasing (value.ToString ());
		}

		public static string ToXmlCasing (string name)
		{
			// Lowercases only the first character, so "SingleLine" becomes "singleLine". An empty
			// string throws because it has no index 0.
			return Char.ToLowerInvariant (name [0]) + name.Substring (1);
		}
		
		public static string FromXmlCasing (string name)
		{
			// Uppercases only the first character, so "blackOpaque" becomes "BlackOpaque". The
			// rest of the string is left unchanged.
			return Char.ToUpperInvariant (name [0]) + name.Substring (1);
		}
		
	}

}
