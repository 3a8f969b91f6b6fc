using System;
using System.Linq;
using MonoTouch.UIKit;
using Xamarin.Interface.Model;

namespace MonoTouch.Design.Server
{
	public partial class SessionController
	{
		/// <summary>
		/// The session's fonts, built once: every font family the device has with its faces, and
		/// the system fonts, which every device family supports. Posted fonts join UserFonts.
		/// </summary>
		public FontLibrary FontLibrary {
			get {
				if (cachedFonts == null) {
					var devices = (DeviceFamily[]) Enum.GetValues (typeof (DeviceFamily));
					var size = UIFonts.SystemFontSize;
					cachedFonts = new FontLibrary {
						Fonts = UIFont.FamilyNames
							.Select (family => new FontLibrary.FontInfo {
								FontFamily = family,
								AvailableStyles = UIFont.FontNamesForFamilyName (family).OrderBy (identity).ToArray ()
							})
							.GroupBy (getFontFamilyName).Select (g => g.First ())
							.OrderBy (getFontFamily).ToArray (),
						SystemFonts = new [] {
							CreateSystemFontInfo ("System", UIFont.SystemFontOfSize (size), devices),
							CreateSystemFontInfo ("System Bold", UIFont.BoldSystemFontOfSize (size), devices),
							CreateSystemFontInfo ("System Italic", UIFont.ItalicSystemFontOfSize (size), devices),
						}
					};
				}
				return cachedFonts;
			}
		}
	}
}
