using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace MonoTouch.Design
{
	/// <summary>
	/// The designer's text forms of numbers, sizes and names (invariant culture), and a few
	/// geometry and reflection helpers.
	/// </summary>
	public static class DesignerExtensions
	{
		public static float ToDesignerFloat (this string value)
		{
			return float.Parse (value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		public static bool ToDesignerFloatIfPossible (this string value, out float result)
		{
			return float.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		}

		public static double ToDesignerDouble (this string value)
		{
			return double.Parse (value, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		public static bool ToDesignerDoubleIfPossible (this string value, out double result)
		{
			return double.TryParse (value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		}

		/// <summary>
		/// Reads "width, height", the form ToDesignerString (SizeF) writes.
		/// </summary>
		public static SizeF ToDesignerSize (this string value)
		{
			var parts = value.Split (',');
			if (parts.Length != 2)
				throw new FormatException (string.Format ("'{0}' is not a size", value));
			return new SizeF (parts [0].Trim ().ToDesignerFloat (), parts [1].Trim ().ToDesignerFloat ());
		}

		/// <summary>
		/// Reads a constraint's multiplier, a number or a ratio such as "16:9".
		/// </summary>
		public static float ToDesignerMultiplier (this string value)
		{
			var parts = value.Split (':');
			return parts.Length == 2 ? parts [0].ToDesignerFloat () / parts [1].ToDesignerFloat () : value.ToDesignerFloat ();
		}

		public static string ToDesignerString (this float value)
		{
			return value.ToString (CultureInfo.InvariantCulture);
		}

		public static string ToDesignerString (this double value)
		{
			return value.ToString (CultureInfo.InvariantCulture);
		}

		public static string ToDesignerString (this SizeF value)
		{
			return string.Format ("{0}, {1}", value.Width.ToDesignerString (), value.Height.ToDesignerString ());
		}

		/// <summary>
		/// Parses an enum member by name ignoring case, so both the document's "leading" and
		/// "NoAttribute" are read.
		/// </summary>
		public static T ToDesignerEnum<T> (this string value) where T : struct
		{
			return (T) Enum.Parse (typeof (T), value, true);
		}

		/// <summary>"ultraLight" gives "UltraLight".</summary>
		public static string ToPascalCase (this string value)
		{
			if (string.IsNullOrEmpty (value))
				return value;
			return char.ToUpperInvariant (value [0]) + value.Substring (1);
		}

		/// <summary>
		/// Splits a type-like name into words: "TableViewController" gives "Table View Controller",
		/// "GLKViewController" gives "GLK View Controller".
		/// </summary>
		public static string ToHumanString (this string value)
		{
			var sb = new StringBuilder ();
			for (int i = 0; i < value.Length; i++) {
				var c = value [i];
				if (i > 0 && char.IsUpper (c)) {
					var previous = value [i - 1];
					var nextIsLower = i + 1 < value.Length && char.IsLower (value [i + 1]);
					if (char.IsLower (previous) || char.IsDigit (previous) || (char.IsUpper (previous) && nextIsLower))
						sb.Append (' ');
				}
				sb.Append (c);
			}
			return sb.ToString ();
		}

		public static PointF Center (this RectangleF rect)
		{
			return new PointF (rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
		}

		public static IEnumerable<T> Except<T> (this IEnumerable<T> source, params T[] items)
		{
			return Enumerable.Except (source, items);
		}

		/// <summary>
		/// The stand-in host has no availability attributes: every loaded type is available.
		/// </summary>
		public static bool IsAvailableOnHostPlatform (this Type type)
		{
			return type != null;
		}

		public static bool IsAvailableOnHostPlatform (this PropertyInfo property)
		{
			return property != null;
		}

		/// <summary>
		/// True when the type, or one of its bases below the binding, overrides AwakeFromNib.
		/// </summary>
		public static bool OverridesAwakeFromNib (this Type type)
		{
			var method = type.GetMethod ("AwakeFromNib", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
			return method != null && !method.DeclaringType.IsDeclaredInMonoTouch ();
		}
	}
}
