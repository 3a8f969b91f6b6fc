/*
 * Converts XML attributes and elements of a designer document into UIKit values: booleans, images,
 * data-detector and mask flags, strings, integers, colors, fonts, offsets and text attributes.
 * Most entry points take a ParseContext, unwrap it to an XAttribute or XElement, and hand off to
 * an overload that the other methods here also reuse. ParseTextAttributes builds on ParseFont,
 * ParseColor and ParseOffset, applying them to keyed child elements. Flag sets combine one bit for
 * each attribute whose value is "YES". On unusable input, most parsers log and fall back to a
 * default; the rest throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MonoTouch.CoreGraphics;
using MonoTouch.Design.Server;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	static class TypeParser
	{
		static Dictionary<string, int> mappings;
		
		public static bool ParseBool (ParseContext ctx)
		{
			return ParseBool (ctx.AsXAttribute);
		}
		
		/// <summary>
		/// A null attribute yields false, so callers can pass element.Attribute(...) directly for
		/// optional attributes. Matching ignores case, so "yes" is true, while "NO", "true" or "1"
		/// are false.
		/// </summary>
		public static bool ParseBool (XAttribute attr)
		{
			return attr != null && StringComparer.OrdinalIgnoreCase.Equals ("YES", attr.Value);
		}
			
		public static UIImage ParseImage (ParseContext ctx)
		{
			var attribute = ctx.AsXAttribute;
			// The controller is cast to SessionController, and the attribute text is used as the
			// image resource name.
			return ((SessionController) ctx.Controller).ImageResources.GetImage (attribute.Value);
		}
			
		public static UIDataDetectorType ParseDataDetector (ParseContext ctx)
		{
			var element = ctx.AsXElement;
			
			// Starts from None and ORs in one flag per attribute set to YES. For example,
			// phoneNumber="YES" link="YES" gives PhoneNumber | Link, and absent attributes leave
			// their bits clear.
			UIDataDetectorType detectorVal = UIDataDetectorType.None;
			if (ParseBool (element.Attribute ("phoneNumber")))
				detectorVal |= UIDataDetectorType.PhoneNumber;
			if (ParseBool (element.Attribute ("link")))
				detectorVal |= UIDataDetectorType.Link;
			if (ParseBool (element.Attribute ("address")))
				detectorVal |= UIDataDetectorType.Address;
			if (ParseBool (element.Attribute ("calendarEvent")))
				detectorVal |= UIDataDetectorType.CalendarEvent;
			return detectorVal;
		}
		
		public static string ParseString (ParseContext ctx)
		{
			return ctx.XObject.GetValue ();
		}
			
		public static int ParseInt (ParseContext ctx)
		{
			var xobj = ctx.XObject;
			// An attribute is parsed from its own text, and an "integer" element from its value
			// attribute. int.Parse throws on non-numeric text or a missing value.
			if (xobj is XAttribute) {
				return int.Parse (((XAttribute) xobj).Value);
			}
			else if (xobj is XElement && ctx.LocalName == "integer") {
				return int.Parse (((XElement) xobj).AttributeOrDefault ("value", null));
			}
			// Any other kind of element is rejected, with its XML in the exception message.
			throw new NotSupportedException (xobj.ToString ());
		}
		
		public static UIColor ParseColor (ParseContext ctx)
		{
			var element = ctx.AsXElement;
			return ParseColor (element);
		}
		
		public static UIColor ParseColor (XElement elem)
		{
			// Alpha defaults to 1 (opaque); every colour component below defaults to 0.
			float alpha = elem.AttributeOrDefault ("alpha", 1.0f);
			var cspace = elem.AttributeOrDefault ("colorSpace", null);
			// A "custom" colour space names its real space in customColorSpace, so the switch
			// works on that name instead.
			if (cspace == "custom") {
				cspace = elem.AttributeOrDefault ("customColorSpace", null);
			} 
			
			CGColorSpace cgcolorspace = null;
			float[] components = null;

			// The CMYK and deviceRGB branches build component arrays in channel order with alpha
			// last, for a CGColor. The white, sRGB and calibratedRGB branches return at once, and
			// catalog colours become black. With no colour space, a named system colour is looked
			// up.
			switch (cspace) {
			case "genericCMYKColorSpace":
			case "deviceCMYK":
				cgcolorspace = CGColorSpace.CreateDeviceCmyk();
				components = new float[]{
					elem.AttributeOrDefault ("cyan", 0.0f), 
					elem.AttributeOrDefault ("magenta", 0.0f),
					elem.AttributeOrDefault ("yellow", 0.0f), 
					elem.AttributeOrDefault ("black", 0.0f),
					alpha,
				};
				break;
			case "calibratedWhite":
				return UIColor.FromWhiteAlpha (elem.AttributeOrDefault ("white", 0.0f), alpha);
			case "deviceRGB":
				cgcolorspace = CGColorSpace.CreateDeviceRGB();
				components = new float[]{
					elem.AttributeOrDefault ("red", 0.0f), 
					elem.AttributeOrDefault ("green", 0.0f), 
					elem.AttributeOrDefault ("blue", 0.0f), 
					alpha,
				};
				break;
			case "sRGB":
			case "calibratedRGB":
				return UIColor.FromRGBA (
					elem.AttributeOrDefault ("red", 0.0f), 
					elem.AttributeOrDefault ("green", 0.0f), 
					elem.AttributeOrDefault ("blue", 0.0f),
					alpha);
			case "catalog":
				return UIColor.Black;
			case null:
				var colorName = elem.AttributeOrDefault ("cocoaTouchSystemColor", null);
				if (colorName != null) {
					return NativeExtensions.GetSystemColor (colorName);
				}
				break;
			}

			// Only the CMYK and deviceRGB branches set the colour space. Any unknown space, or a
			// null space with no cocoaTouchSystemColor, logs the element and yields a clear
			// colour.
			if (cgcolorspace != null) {
				return UIColor.FromCGColor (new CGColor (cgcolorspace, components));
			} else {
				LoggingService.LogError (string.Format ("Could not parse UIColor specified with the following data: '{0}'", elem.ToString ()));
				return UIColor.Clear;
			}
		}
		
		public static UIFont ParseFont (ParseContext ctx)
		{
			var element = ctx.AsXElement;
			return ParseFont (element);
		}

		public static UIFontWeight ParseFontWeight (XElement elem)
		{
			// A missing or empty weight, or a name that is not a UIFontWeight member, falls back
			// to Regular.
			string weight = elem.AttributeOrDefault ("weight", null);
			if (string.IsNullOrEmpty (weight))
				return UIFontWeight.Regular;

			// The XML spelling is converted to PascalCase so that Enum.TryParse can match enum
			// member names.
			weight = weight.ToPascalCase ();
			UIFontWeight result;
			if (!Enum.TryParse (weight, out result))
				return UIFontWeight.Regular;

			return result;
		}

		public static UIFont ParseFont (XElement elem)
		{
			// A text-style font ignores size and type. Under legacy UI it returns null; Headline1
			// and Headline2 are renamed to Headline and Subhead before lookup.
			if (elem.Attribute ("style") != null) {
				if (NativeExtensions.ApplicationUsesLegacyUI)
					return null;
				string textStyle = (string) elem.Attribute ("style");
				switch (textStyle) {
				case "UICTFontTextStyleHeadline1":
					textStyle = "UICTFontTextStyleHeadline";
					break;
				case "UICTFontTextStyleHeadline2":
					textStyle = "UICTFontTextStyleSubhead";
					break;
				default:
					break;
				}
				return ServerTypeSystem.FromXmlFontStyle (textStyle);
			}


			UIFont font;
			float pointSize;
			string pointSizeStr = elem.AttributeOrDefault ("pointSize", null);
			string sizeStr = elem.AttributeOrDefault ("size", null);
			
			// pointSize takes precedence over size. Named sizes map to UIFont constants, and other
			// size text is parsed as a number.
			if (!string.IsNullOrEmpty (pointSizeStr)) {
				pointSize = pointSizeStr.ToDesignerFloat ();
			} else if (!string.IsNullOrEmpty (sizeStr)) {
				switch (sizeStr) {
				case "button":
					pointSize = UIFont.ButtonFontSize;
					break;
				case "label":
					pointSize = UIFont.LabelFontSize;
					break;
				case "smallSystem":
					pointSize = UIFont.SmallSystemFontSize;
					break;
				case "system":
					pointSize = UIFont.SystemFontSize;
					break;
				default:
					// If the numeric parse throws, the system font size is used and the bad value
					// is logged, so one bad attribute does not abort the load.
					try {
						pointSize = sizeStr.ToDesignerFloat ();
					} catch {
						pointSize = UIFont.SystemFontSize;
						LoggingService.LogError ("Font property 'size' has unsupported value of '{0}'. Ignoring this.", sizeStr);
					}
					break;
				}
			} else {
				LoggingService.LogError ("'{0}' did not specify a 'pointSize' or 'size' attribute. Using system default font size.", elem.Name.LocalName);
				pointSize = UIFont.SystemFontSize;
			}

			UIFontWeight weight = UIFontWeight.Regular;
			// Weight is read only when targeting iOS 8.2 or later, tvOS or watchOS; elsewhere it
			// stays Regular.
			if (ServerParser.AtLeastiOS82 || ServerParser.IsTVOS || ServerParser.IsWatchOS) {
				weight = ParseFontWeight (elem);
			}

			switch (elem.AttributeOrDefault ("type", null)) {
			case "system":
				// Regular weight uses the single-argument overload; other weights use the weighted
				// one.
				if (weight == UIFontWeight.Regular)
					font = UIFont.SystemFontOfSize (pointSize);
				else
					font = UIFont.SystemFontOfSize (pointSize, weight);
				break;
			case "boldSystem":
				font = UIFont.BoldSystemFontOfSize (pointSize);
				break;
			case "italicSystem":
				font = UIFont.ItalicSystemFontOfSize (pointSize);
				break;
			default:
				var fontName = elem.AttributeOrDefault ("name", null);
				// A named font that is not installed (null result or zero handle) falls back to
				// the system font at the same size. No recognised type and no name throws instead.
				if (fontName != null) {
					font = UIFont.FromName (fontName, pointSize);
					if (font == null || font.Handle == IntPtr.Zero) {
						font = UIFont.SystemFontOfSize (pointSize);
					}
				} else {
					throw new NotImplementedException (elem.ToString ());
				}
				break;
			}
			
			return font;
		}
		
		public static UIViewAutoresizing ParseAutoresizingMask (ParseContext ctx)
		{
			var element = ctx.AsXElement;
			UIViewAutoresizing flags = UIViewAutoresizing.None;
			
			//clunky enumeration required because "key" is also present as an attribute and we don't wanna break
			foreach (var attr in element.Attributes ().Where (attr => attr.Name.LocalName != "key")) {
				var bit = ServerTypeSystem.XmlToEnum<UIViewAutoresizing> (attr.Name.LocalName);
				if (ParseBool (attr)) {
					flags = flags | bit;
				}
			}
			return flags;
		}
		
		public static UIRectEdge ParseRectEdge (ParseContext ctx)
		{
			var element = ctx.AsXElement;
			UIRectEdge flags = UIRectEdge.None;
			
			//clunky enumeration required because "key" is also present as an attribute and we don't wanna break
			foreach (var attr in element.Attributes ().Where (attr => attr.Name.LocalName != "key")) {
				// Uses the same scheme as the autoresizing mask, but for rectangle edges.
				var bit = ServerTypeSystem.XmlToEnum<UIRectEdge> (attr.Name.LocalName);
				if (ParseBool (attr)) {
					flags = flags | bit;
				}
			}
			return flags;
		}

		public static UIOffset ParseOffset (ParseContext ctx)
		{
			return ParseOffset (ctx.AsXElement);
		}
		
		public static UIOffset ParseOffset (XElement e)
		{
			// Either missing coordinate defaults to 0.
			float horizontal = e.AttributeOrDefault<float> ("horizontal", 0);
			float vertical = e.AttributeOrDefault<float> ("vertical", 0);

			return new UIOffset (horizontal, vertical);
		}

		public static UIStringAttributes ParseTextAttributes (ParseContext ctx)
		{
			var element = ctx.AsXElement;
			return ParseTextAttributes (element);
		}

		public static UIStringAttributes ParseTextAttributes (XElement e)
		{
			// Each keyed child element is optional and leaves its property unset when absent.
			var attributes = new UIStringAttributes ();
			if (e.ElementByKey ("fontDescription") != null) {
				attributes.Font = TypeParser.ParseFont (e.ElementByKey ("fontDescription"));
			}
			if (e.ElementByKey ("textColor") != null) {
				attributes.ForegroundColor = TypeParser.ParseColor (e.ElementByKey ("textColor"));
			}
			if (e.ElementByKey ("textShadowColor") != null) {
				// The shadow is created lazily by whichever shadow key comes first, so colour and
				// offset end up on the same NSShadow.
				if (attributes.Shadow == null)
					attributes.Shadow = new UIKit.NSShadow ();
				attributes.Shadow.ShadowColor = TypeParser.ParseColor (e.ElementByKey ("textShadowColor"));
			}
			if (e.ElementByKey ("textShadowOffset") != null) {
				if (attributes.Shadow == null)
					attributes.Shadow = new UIKit.NSShadow ();
				var offset = TypeParser.ParseOffset (e.ElementByKey ("textShadowOffset"));
				// Horizontal becomes the width and vertical becomes the height of the shadow
				// offset.
				attributes.Shadow.ShadowOffset = new System.Drawing.SizeF (offset.Horizontal, offset.Vertical);
			}
			return attributes;
		}
	}
}
