// Stand-in for the iOS UIKit binding: UIFont, a face of a known or registered family drawn with SkiaSharp.
using System;
using System.Collections.Generic;
using MonoTouch.Foundation;
using SkiaSharp;

namespace MonoTouch.UIKit
{
	public enum UIFontWeight
	{
		UltraLight, Thin, Light, Regular, Medium, Semibold, Bold, Heavy, Black,
	}

	[Register ("UIFont")]
	public class UIFont : NSObject
	{
		class Face
		{
			public string Family, Name, FullName;
			public SKTypeface Typeface;
		}

		const string SystemPrefix = ".SFUIText-";

		// The system families known from the start; the first entry of each is the family name, the rest its faces.
		static string [][] systemFamilies = {
			new [] { ".SF UI Text", ".SFUIText-Regular", ".SFUIText-Bold", ".SFUIText-Italic", ".SFUIText-UltraLight", ".SFUIText-Thin",
				".SFUIText-Light", ".SFUIText-Medium", ".SFUIText-Semibold", ".SFUIText-Heavy", ".SFUIText-Black" },
			new [] { "Helvetica", "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique", "Helvetica-Light", "Helvetica-LightOblique" },
			new [] { "Helvetica Neue", "HelveticaNeue", "HelveticaNeue-Bold", "HelveticaNeue-Italic", "HelveticaNeue-BoldItalic",
				"HelveticaNeue-Light", "HelveticaNeue-Medium", "HelveticaNeue-Thin", "HelveticaNeue-UltraLight" },
			new [] { "Arial", "ArialMT", "Arial-BoldMT", "Arial-ItalicMT", "Arial-BoldItalicMT" },
			new [] { "Courier", "Courier", "Courier-Bold", "Courier-Oblique", "Courier-BoldOblique" },
		};

		static List<Face> faces = CreateSystemFaces ();

		Face face = faces [0];
		float size;

		public UIFont ()
		{
		}

		public UIFont (IntPtr handle) : base (handle)
		{
		}

		UIFont (Face face, float size)
		{
			this.face = face;
			this.size = size;
		}

		static List<Face> CreateSystemFaces ()
		{
			var list = new List<Face> ();
			foreach (var family in systemFamilies)
				for (int i = 1; i < family.Length; i++)
					list.Add (new Face { Family = family [0], Name = family [i], FullName = family [i] });
			return list;
		}

		// Adds a registered face; false when a face of that name is already known.
		internal static bool RegisterFace (string family, string name, string fullName, SKTypeface typeface)
		{
			lock (faces) {
				if (Find (name) != null)
					return false;
				faces.Add (new Face { Family = family, Name = name, FullName = fullName, Typeface = typeface });
				return true;
			}
		}

		static Face Find (string name)
		{
			lock (faces) {
				foreach (var f in faces)
					if (f.Name == name || f.FullName == name)
						return f;
				return null;
			}
		}

		public string Name {
			get { return face.Name; }
		}

		public string FamilyName {
			get { return face.Family; }
		}

		public float PointSize {
			get { return size; }
		}

		// A known face draws with its own typeface; a system face with SkiaSharp's default one, emboldened or slanted by its name.
		internal SKFont ToSKFont ()
		{
			var font = new SKFont (face.Typeface ?? SKTypeface.Default, size);
			if (face.Typeface == null) {
				var n = face.Name;
				font.Embolden = n.Contains ("Bold") || n.Contains ("Semibold") || n.Contains ("Heavy") || n.Contains ("Black");
				if (n.Contains ("Italic") || n.Contains ("Oblique"))
					font.SkewX = -0.2f;
			}
			return font;
		}

		public static float SystemFontSize {
			get { return 14; }
		}

		public static float SmallSystemFontSize {
			get { return 12; }
		}

		public static float LabelFontSize {
			get { return 17; }
		}

		public static float ButtonFontSize {
			get { return 18; }
		}

		public static UIFont SystemFontOfSize (float size)
		{
			return FromName (SystemPrefix + "Regular", size);
		}

		public static UIFont SystemFontOfSize (float size, UIFontWeight weight)
		{
			return FromName (SystemPrefix + weight, size);
		}

		public static UIFont BoldSystemFontOfSize (float size)
		{
			return FromName (SystemPrefix + "Bold", size);
		}

		public static UIFont ItalicSystemFontOfSize (float size)
		{
			return FromName (SystemPrefix + "Italic", size);
		}

		// Null when no face has that PostScript or full name.
		public static UIFont FromName (string name, float size)
		{
			var f = Find (name);
			return f == null ? null : new UIFont (f, size);
		}

		// Families whose name starts with a dot are the system's own and are not listed, as in UIKit.
		public static string [] FamilyNames {
			get {
				var names = new List<string> ();
				lock (faces)
					foreach (var f in faces)
						if (!f.Family.StartsWith (".") && !names.Contains (f.Family))
							names.Add (f.Family);
				return names.ToArray ();
			}
		}

		public static string [] FontNamesForFamilyName (string familyName)
		{
			var names = new List<string> ();
			lock (faces)
				foreach (var f in faces)
					if (f.Family == familyName)
						names.Add (f.Name);
			return names.ToArray ();
		}

		// The text styles at UIKit's default (Large) content size.
		public static UIFont PreferredBody {
			get { return SystemFontOfSize (17); }
		}

		public static UIFont PreferredCallout {
			get { return SystemFontOfSize (16); }
		}

		public static UIFont PreferredCaption1 {
			get { return SystemFontOfSize (12); }
		}

		public static UIFont PreferredCaption2 {
			get { return SystemFontOfSize (11); }
		}

		public static UIFont PreferredFootnote {
			get { return SystemFontOfSize (13); }
		}

		public static UIFont PreferredHeadline {
			get { return SystemFontOfSize (17, UIFontWeight.Semibold); }
		}

		public static UIFont PreferredSubheadline {
			get { return SystemFontOfSize (15); }
		}

		public static UIFont PreferredTitle1 {
			get { return SystemFontOfSize (28); }
		}

		public static UIFont PreferredTitle2 {
			get { return SystemFontOfSize (22); }
		}

		public static UIFont PreferredTitle3 {
			get { return SystemFontOfSize (20); }
		}
	}
}
