// Stand-in for the iOS CoreText binding: CTFontManager, registering font files with UIFont.
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.CoreText
{
	public static class CTFontManager
	{
		// False with an error when there is no font or a face of that PostScript name is already registered.
		public static bool RegisterGraphicsFont (CGFont font, out NSError error)
		{
			error = null;
			if (font != null && UIFont.RegisterFace (font.Typeface.FamilyName, font.PostScriptName, font.FullName, font.Typeface))
				return true;
			error = new NSError (new NSString ("com.apple.CoreText.CTFontManagerErrorDomain"), font == null ? 303 : 105, null);
			return false;
		}
	}
}
