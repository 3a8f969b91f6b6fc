/*
 * Exposes UIKit's standard font sizes as static properties, each forwarding to the matching UIFont
 * property on every read.
 */
using MonoTouch.UIKit;

namespace MonoTouch.Design {
	public static class UIFonts {
		
		public static float ButtonFontSize {
			get {
				return UIFont.ButtonFontSize;
			}
		}
		
		public static float LabelFontSize {
			get {
				return UIFont.LabelFontSize;
			}
		}
		
		public static float SmallSystemFontSize {
			get {
				return UIFont.SmallSystemFontSize;
			}
		}
		
		public static float SystemFontSize {
			get {
				return UIFont.SystemFontSize;
			}
		}
	}
}
