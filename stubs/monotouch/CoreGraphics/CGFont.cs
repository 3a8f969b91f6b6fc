// Stand-in for the iOS CoreGraphics binding: CGFont, a font file read by SkiaSharp.
using System;
using System.Runtime.InteropServices;
using System.Text;
using SkiaSharp;

namespace MonoTouch.CoreGraphics
{
	public class CGFont
	{
		internal SKTypeface Typeface;
		IntPtr handle;

		CGFont (SKTypeface typeface)
		{
			Typeface = typeface;
			// The handle is a weak GCHandle to this managed object, where the iOS binding's handle
			// is a native CGFontRef.
			handle = GCHandle.ToIntPtr (GCHandle.Alloc (this, GCHandleType.Weak));
		}

		// Null when the bytes are no font.
		public static CGFont CreateFromProvider (CGDataProvider provider)
		{
			var typeface = SKTypeface.FromData (SKData.CreateCopy (provider.Bytes));
			return typeface == null ? null : new CGFont (typeface);
		}

		public IntPtr Handle {
			get { return handle; }
		}

		public string PostScriptName {
			get { return Typeface.PostScriptName; }
		}

		// The full name (name table entry 4), else the family name.
		public string FullName {
			get { return ReadName (4) ?? Typeface.FamilyName; }
		}

		string ReadName (int nameId)
		{
			var table = Typeface.GetTableData (0x6E616D65);
			if (table == null || table.Length < 6)
				return null;
			int count = U16 (table, 2), strings = U16 (table, 4);
			for (int i = 0; i < count; i++) {
				int rec = 6 + i * 12;
				if (rec + 12 > table.Length || U16 (table, rec + 6) != nameId)
					continue;
				int platform = U16 (table, rec), length = U16 (table, rec + 8), offset = strings + U16 (table, rec + 10);
				if (offset + length > table.Length)
					continue;
				if (platform == 0 || platform == 3)
					return Encoding.BigEndianUnicode.GetString (table, offset, length);
				if (platform == 1)
					return Encoding.ASCII.GetString (table, offset, length);
			}
			return null;
		}

		static int U16 (byte [] b, int i)
		{
			return (b [i] << 8) | b [i + 1];
		}
	}
}
