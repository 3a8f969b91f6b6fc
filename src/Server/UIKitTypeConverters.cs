/*
 * Converts UIKit and Foundation values to and from the designer's string forms through
 * TypeConverter subclasses. GetConverter looks a type up in a static table of shared instances,
 * falls back to a new UIKitEnumConverter for enums and to TypeDescriptor for anything else, and
 * the static ToString and FromString helpers use it with the invariant culture. Each subclass
 * parses a string in ConvertFrom and produces one in ConvertTo.
 */
using System;
using System.Xml.Linq;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;

using MonoTouch.UIKit;
using MonoTouch.Foundation;

namespace MonoTouch.Design.Server
{
	public abstract class BaseUIKitTypeConverter : TypeConverter
	{
		/// <summary>
		/// Entries here take precedence over TypeDescriptor, so bool is written as YES/NO instead
		/// of True/False.
		/// </summary>
		static readonly Dictionary<Type, TypeConverter> converters = new Dictionary<Type, TypeConverter> {
			{ typeof(UIColor), new UIColorConverter() },
			{ typeof(bool), new YesNoBooleanConverter() },
			{ typeof(UIFont), new UIFontConverter() },
			{ typeof(SizeF), new SizeFConverter() },
			{ typeof(RectangleF), new RectangleConverter() },
			{ typeof(NSDate), new NSDateConverter() },
			{ typeof(NSLocale), new NSLocaleConverter() },
			{ typeof(UIEdgeInsets), new UIEdgeInsetsConverter() }
		};

		public static TypeConverter GetConverter (object obj) { return GetConverter (obj.GetType ()); }

		public static TypeConverter GetConverter(Type type) {
			TypeConverter converter;

			// Enum converters are built on each call and never added to the table.
			if (!converters.TryGetValue (type, out converter)) {
				if (type.IsEnum)
					converter = new UIKitEnumConverter (type);
				else
					converter = TypeDescriptor.GetConverter (type);
			}

			return converter;
		}

		/// <summary>
		/// Lookup uses the static type TInput: a UIColor passed as object gets object's default
		/// converter.
		/// </summary>
		public static string ToString<TInput>(TInput obj)
		{
			return ToString (typeof (TInput), obj);
		}

		public static string ToString(Type type, object obj)
		{
			return GetConverter(type).ConvertToInvariantString(obj);
		}

		public static TOutput FromString<TOutput>(string val)
		{
			return (TOutput) GetConverter (typeof (TOutput)).ConvertFromInvariantString (val);
		}

		public override bool CanConvertFrom (ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof (string))
				return true;
			else
				return base.CanConvertFrom (context, sourceType);
		}

		public override bool CanConvertTo (ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof (string))
				return true;
			else
				return base.CanConvertTo (context, destinationType);
		}
	}

	public class UIColorConverter : BaseUIKitTypeConverter
	{
		static readonly UIColor DefaultColor = UIColor.Black;

		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return StringToColor (value as string);
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ColorToString (value as UIColor);
		}

		public static string ColorToString (UIColor color, bool forceAlpha = false)
		{
			if (color == null)
				return ColorToString (DefaultColor);
			if (color.CanGetRGBA ()) {
				// Custom color. Serialize as 8-bit hex
				float red, green, blue, alpha;
				color.GetRGBA (out red, out green, out blue, out alpha);

				// Channels are scaled by 255 and truncated, not rounded: 0.5 becomes 127, which
				// reads back as 127/255.
				byte r = (byte) (0xff * red);
				byte g = (byte) (0xff * green);
				byte b = (byte) (0xff * blue);
				byte a = (byte) (0xff * alpha);

				// Shifting alpha into the top byte can make val negative; hex formatting still
				// prints its bits. Example: RGBA (0, 0.5, 1, 0.5) gives val 0x7f007fff and
				// "#7f007fff".
				int val = (a << 24) + (r << 16) + (g << 8) + b;
				// Any transparency, a fully transparent colour too, is written with its alpha
				// digits. For an opaque colour "x6" still prints all eight, the first two "ff".
				if(a < 255 || forceAlpha)
					return "#" + val.ToString("x8");
				else
					return "#" + val.ToString("x6");
			}

			return color.GetSystemColorName ();
		}

		public static UIColor StringToColor (string scolor)
		{
			if (String.IsNullOrEmpty (scolor))
				return DefaultColor;

			// System color names are tried before hex parsing.
			UIColor color = scolor.GetSystemColor ();
			if (color != null)
				return color;

			// Custom color - deserialize 8-bit hex
			if(scolor.StartsWith("#"))
				scolor = scolor.Substring(1);

			uint val;
			// Non-hex text, or more than eight digits overflowing uint, falls back to black.
			if(!uint.TryParse(scolor, System.Globalization.NumberStyles.HexNumber, null, out val))
				return DefaultColor;

			// Only exactly six digits get opaque alpha; other lengths keep their parsed top byte,
			// so "fff" has alpha 0. Example: "#ff8000" becomes 0xffff8000: red 1, green 128/255,
			// blue 0, alpha 1.
			if(scolor.Length == 6)
				val |= 0xff000000;

			return UIColor.FromRGBA((float) ((val >> 16) & 0xff) / 255.0f, (float) ((val >> 8) & 0xff) / 255.0f, (float) (val & 0xff) / 255.0f, (float) (val >> 24 & 0xff) / 255.0f);
		}
	}

	public class YesNoBooleanConverter : BaseUIKitTypeConverter
	{
		
		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Only "YES" in any case gives true; "true", "1" or other text gives false, and a null
			// value throws.
			return value.ToString().Equals("YES", StringComparison.OrdinalIgnoreCase);
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return (bool) value ? "YES" : "NO";
		}
	}

	public class UIFontConverter : BaseUIKitTypeConverter
	{
		/// <summary>
		/// Reference fonts are built once per converter instance so ConvertTo can recognise system
		/// fonts.
		/// </summary>
		UIFont systemFont = UIFont.SystemFontOfSize (UIFonts.SystemFontSize);
		UIFont boldSystemFont = UIFont.BoldSystemFontOfSize (UIFonts.SystemFontSize);
		UIFont italicSystemFont = UIFont.ItalicSystemFontOfSize (UIFonts.SystemFontSize);

		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string fontName = value as string;
			if (fontName == null)
				return base.ConvertFrom (context, culture, value);

			fontName = fontName.Trim ();
			if (String.IsNullOrEmpty (fontName))
				return UIFont.SystemFontOfSize (UIFonts.SystemFontSize);

			string name = fontName;
			int lastSpace = fontName.LastIndexOf (' ');
			// A trailing "pt" word is the size and the rest is the name: "Helvetica Neue Bold
			// 14pt" gives "Helvetica Neue-Bold" at 14.
			if (name.EndsWith ("pt") && lastSpace != -1) {
				name = FormatFontName (fontName.Substring (0, lastSpace));
				string sizestr = fontName.Substring (lastSpace + 1);
				if (sizestr.EndsWith ("pt"))
					sizestr = sizestr.Substring (0, sizestr.Length - "pt".Length);

				float size = sizestr.ToDesignerFloat ();
				if (size == 0)
					size = UIFonts.SystemFontSize;
				return UIFont.FromName (name, size);
			}

			// Without a size word the whole text is the name at the system size: "Courier Italic"
			// becomes "Courier-Italic".
			return UIFont.FromName (FormatFontName (name), UIFonts.SystemFontSize);
		}

		string FormatFontName (string name)
		{
			// Only one trailing style word is mapped; " Regular" is dropped, while " Italic" and "
			// Bold" become "-Italic" and "-Bold".
			if (name.EndsWith (" Regular"))
				return name.Substring (0, name.Length - " Regular".Length);
			else if (name.EndsWith (" Italic"))
				return name.Substring (0, name.Length - " Italic".Length) + "-Italic";
			else if (name.EndsWith (" Bold"))
				return name.Substring (0, name.Length - " Bold".Length) + "-Bold";
			else
				return name;
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			UIFont font = (value as UIFont) ?? systemFont;
			string type = null;
			if (font.FamilyName == systemFont.FamilyName && font.Name == systemFont.Name)
				type = "system";
			else if(font.FamilyName == boldSystemFont.FamilyName && font.Name == boldSystemFont.Name)
				type = "boldSystem";
			else if(font.FamilyName == italicSystemFont.FamilyName && font.Name == italicSystemFont.Name)
				type = "italicSystem";

			var el = new XElement ("fontDescription",
				new XAttribute ("name", font.Name),
				new XAttribute ("pointSize", font.PointSize.ToDesignerString()),
				new XAttribute ("family", font.FamilyName));
			// A null value leaves the attribute out, so fonts matching no system font get no type
			// attribute.
			el.SetAttributeValue ("type", type);

			return el.ToString ();
		}
	}

	public class UIKitEnumConverter : BaseUIKitTypeConverter
	{
		Type enumType;

		public UIKitEnumConverter (Type enumType)
		{
			this.enumType = enumType;
		}
		
		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Member names match ignoring case; Enum.Parse also accepts numeric strings and throws
			// on unknown names.
			return Enum.Parse (enumType, value.ToString (), true);
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Writes the underlying integer, not the name: a member with value 2 becomes "2".
			return Convert.ToInt32 (value).ToString ();
		}
	}

	public class SizeFConverter : BaseUIKitTypeConverter
	{
		
		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ((string) value).ToDesignerSize ();
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ((SizeF) value).ToDesignerString ();
		}
	}

	public class RectangleConverter : BaseUIKitTypeConverter
	{
		
		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			var rect = ((RectangleF) value);

			return string.Format("{0}, {1}, {2}, {3}",
				rect.X.ToDesignerString(),
				rect.Y.ToDesignerString(),
				rect.Width.ToDesignerString(),
				rect.Height.ToDesignerString());
		}
		
		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Splitting needs exactly ", ": "0, 20, 320, 460" gives a 320x460 rectangle at 0,20,
			// while "0,20,320,460" is one part and yields an empty rectangle.
			var split = value.ToString().Split(new string[]{", "}, StringSplitOptions.RemoveEmptyEntries);
			if(split == null || split.Length != 4)
				return new RectangleF();

			return new RectangleF(split[0].ToDesignerFloat(), split[1].ToDesignerFloat(), split[2].ToDesignerFloat(), split[3].ToDesignerFloat());
		}
	}

	public class NSDateConverter : BaseUIKitTypeConverter
	{
		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null)
				return null;

			var seconds = value.ToString().ToDesignerDouble();
			return NSDate.FromTimeIntervalSinceReferenceDate (seconds);
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return value == null ? null : ((NSDate)value).SecondsSinceReferenceDate.ToDesignerString();
		}
	}

	public class NSLocaleConverter : BaseUIKitTypeConverter
	{
		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value == null)
				return null;

			return new NSLocale(value.ToString());
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A null locale is written as the current locale's identifier, so it reads back as
			// that locale, not null.
			return (value == null ? NSLocale.CurrentLocale : (NSLocale)value).LocaleIdentifier;
		}
	}

	public class UIEdgeInsetsConverter : BaseUIKitTypeConverter
	{
		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var s = value.ToString ();
			try {
				// Splitting on ',' and '=' puts the numbers at odd indices and ignores the keys,
				// so order alone decides the sides: "MinX=1,MinY=2,MaxX=3,MaxY=4" gives Left 1,
				// Top 2, Right 3, Bottom 4.
				var tokens = s.Split (new[]{ ',', '=' });
				return new UIEdgeInsets {
					Left = tokens [1].ToDesignerFloat (),
					Top = tokens [3].ToDesignerFloat (),
					Right = tokens [5].ToDesignerFloat (),
					Bottom = tokens [7].ToDesignerFloat ()
				};
			} catch {
				// Too few tokens or a parse exception yields zero insets; a null value still
				// throws, as ToString runs before the try.
				return new UIEdgeInsets ();
			}
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			var insets = (UIEdgeInsets)value;
			return string.Format ("MinX={0},MinY={1},MaxX={2},MaxY={3}", insets.Left.ToDesignerString (), insets.Top.ToDesignerString (), insets.Right.ToDesignerString (), insets.Bottom.ToDesignerString ());
		}
	}

}
