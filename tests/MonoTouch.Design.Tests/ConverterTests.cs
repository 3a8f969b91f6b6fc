using System;
using System.Drawing;
using System.Xml.Linq;
using MonoTouch.Design.Server;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Xunit;

namespace MonoTouch.Design.Tests
{
	// The designer strings the UIKit type converters write and read back.
	public class ConverterTests
	{
		static T RoundTrip<T> (T value, string expected)
		{
			var text = BaseUIKitTypeConverter.ToString<T> (value);
			Assert.Equal (expected, text);
			return BaseUIKitTypeConverter.FromString<T> (text);
		}

		[Fact]
		public void ValuesBecomeDesignerStringsAndBack ()
		{
			// Colours: AARRGGBB hex (six digits read as opaque), pattern system colours by name, black for nothing.
			var red = RoundTrip (UIColor.FromRGBA (1f, 0f, 0f, 0.5f), "#7fff0000");
			Assert.Equal ("#7fff0000", UIColorConverter.ColorToString (red));
			Assert.Equal ("#00ff0000", UIColorConverter.ColorToString (RoundTrip (UIColor.FromRGBA (1f, 0f, 0f, 0f), "#00ff0000")));
			Assert.Equal ("#ff00ff00", UIColorConverter.ColorToString (UIColorConverter.StringToColor ("00ff00")));
			Assert.Equal ("#ff000000", BaseUIKitTypeConverter.ToString<UIColor> (UIColor.DarkTextColor));
			var textured = RoundTrip (UIColor.ScrollViewTexturedBackgroundColor, "scrollViewTexturedBackgroundColor");
			Assert.Equal ("scrollViewTexturedBackgroundColor", textured.GetSystemColorName ());
			Assert.Equal ("#ff000000", UIColorConverter.ColorToString (UIColorConverter.StringToColor ("not a colour")));

			// Fonts: a fontDescription element out, "Family Style 14pt" in.
			var system = XElement.Parse (BaseUIKitTypeConverter.ToString<UIFont> (UIFont.SystemFontOfSize (UIFonts.SystemFontSize)));
			Assert.Equal ("system", (string) system.Attribute ("type"));
			var bold = BaseUIKitTypeConverter.FromString<UIFont> ("Helvetica Bold 14pt");
			Assert.Equal ("Helvetica-Bold", bold.Name);
			Assert.Equal (14, bold.PointSize);
			var font = XElement.Parse (BaseUIKitTypeConverter.ToString<UIFont> (bold));
			Assert.Equal ("Helvetica", (string) font.Attribute ("family"));
			Assert.Null (font.Attribute ("type"));

			// Geometry and insets, in invariant numbers.
			Assert.Equal (new RectangleF (1.5f, 2, 300, 40.25f), RoundTrip (new RectangleF (1.5f, 2, 300, 40.25f), "1.5, 2, 300, 40.25"));
			Assert.Equal (RectangleF.Empty, BaseUIKitTypeConverter.FromString<RectangleF> ("1,2,3,4"));
			Assert.Equal (new SizeF (320, 44.5f), RoundTrip (new SizeF (320, 44.5f), "320, 44.5"));
			var insets = RoundTrip (new UIEdgeInsets (2, 1, 4, 3), "MinX=1,MinY=2,MaxX=3,MaxY=4");
			Assert.Equal (new [] { 2f, 1f, 4f, 3f }, new [] { insets.Top, insets.Left, insets.Bottom, insets.Right });
			Assert.Equal (0, BaseUIKitTypeConverter.FromString<UIEdgeInsets> ("MinX=1").Left);

			// Dates as seconds since the reference date, locales by identifier.
			Assert.Equal (86400.5, RoundTrip (NSDate.FromTimeIntervalSinceReferenceDate (86400.5), "86400.5").SecondsSinceReferenceDate);
			Assert.Equal ("fr_FR", RoundTrip (new NSLocale ("fr_FR"), "fr_FR").LocaleIdentifier);

			// Enums out as numbers, in by number or by name in any case; YES/NO booleans.
			Assert.Equal (UITextAlignment.Center, RoundTrip (UITextAlignment.Center, "1"));
			Assert.Equal (UITextAlignment.Right, BaseUIKitTypeConverter.FromString<UITextAlignment> ("right"));
			Assert.True (RoundTrip (true, "YES"));
			Assert.False (RoundTrip (false, "NO"));
			Assert.True (BaseUIKitTypeConverter.FromString<bool> ("yes"));
			Assert.False (BaseUIKitTypeConverter.FromString<bool> ("maybe"));
		}
	}
}
