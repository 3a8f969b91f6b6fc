using System;
using System.Drawing;
using System.Numerics;

namespace MonoTouch.Design
{
	/// <summary>
	/// A size class as a combination of one width and one height class; Any sets neither.
	/// </summary>
	[Flags]
	public enum SizeClass
	{
		Any = 0,
		WidthCompact = 1,
		WidthRegular = 2,
		HeightCompact = 4,
		HeightRegular = 8,
	}

	public static class SizeClassExtensions
	{
		/// <summary>
		/// The canvas size of a size class: 600 points on an axis of any class, 400 compact,
		/// 770 regular wide and 800 regular high; watch canvases are the 38 mm screen, or the
		/// 42 mm one for a regular width.
		/// </summary>
		public static SizeF ToSizeF (this SizeClass sizeClass, bool isWatchKit)
		{
			if (isWatchKit)
				return (sizeClass & SizeClass.WidthRegular) != 0 ? new SizeF (156, 195) : new SizeF (136, 170);

			float width = (sizeClass & SizeClass.WidthCompact) != 0 ? 400 : (sizeClass & SizeClass.WidthRegular) != 0 ? 770 : 600;
			float height = (sizeClass & SizeClass.HeightCompact) != 0 ? 400 : (sizeClass & SizeClass.HeightRegular) != 0 ? 800 : 600;
			return new SizeF (width, height);
		}

		/// <summary>
		/// The key of the variation element for a size class, e.g. "heightClass=compact-widthClass=regular";
		/// "default" for Any.
		/// </summary>
		public static string ToVariationKey (this SizeClass sizeClass)
		{
			if (sizeClass == SizeClass.Any)
				return "default";
			string height = (sizeClass & SizeClass.HeightCompact) != 0 ? "heightClass=compact" : (sizeClass & SizeClass.HeightRegular) != 0 ? "heightClass=regular" : null;
			string width = (sizeClass & SizeClass.WidthCompact) != 0 ? "widthClass=compact" : (sizeClass & SizeClass.WidthRegular) != 0 ? "widthClass=regular" : null;
			if (height == null)
				return width;
			return width == null ? height : height + "-" + width;
		}

		/// <summary>
		/// Reads a variation key; false for keys that name no size class.
		/// </summary>
		public static bool TryParseVariationKey (string key, out SizeClass sizeClass)
		{
			sizeClass = SizeClass.Any;
			if (string.IsNullOrEmpty (key))
				return false;
			if (key == "default")
				return true;
			foreach (var part in key.Split ('-')) {
				switch (part) {
				case "widthClass=compact": sizeClass |= SizeClass.WidthCompact; break;
				case "widthClass=regular": sizeClass |= SizeClass.WidthRegular; break;
				case "heightClass=compact": sizeClass |= SizeClass.HeightCompact; break;
				case "heightClass=regular": sizeClass |= SizeClass.HeightRegular; break;
				default: return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True when a variation for this size class applies to the current one: each of its
		/// classes is the current class on that axis (so Any applies everywhere).
		/// </summary>
		public static bool AppliesTo (this SizeClass variation, SizeClass current)
		{
			return (variation & current) == variation;
		}

		internal static int Specificity (this SizeClass sizeClass)
		{
			return BitOperations.PopCount ((uint)sizeClass);
		}
	}
}
