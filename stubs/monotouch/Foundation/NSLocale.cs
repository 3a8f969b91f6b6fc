// Stand-in for the iOS binding's Foundation.NSLocale, over .NET's cultures (identifiers use '_', as Foundation's do).
using System;
using System.Globalization;

namespace MonoTouch.Foundation
{
	[Register ("NSLocale")]
	public class NSLocale : NSObject
	{
		string identifier = "";

		public NSLocale ()
		{
		}

		public NSLocale (IntPtr handle) : base (handle)
		{
		}

		public NSLocale (string identifier)
		{
			this.identifier = identifier;
		}

		public string LocaleIdentifier {
			get { return identifier; }
		}

		public static NSLocale CurrentLocale {
			get { return new NSLocale (CultureInfo.CurrentCulture.Name.Replace ('-', '_')); }
		}

		// The root locale, with the empty identifier.
		public static NSLocale SystemLocale {
			get { return new NSLocale (""); }
		}

		public static string [] AvailableLocaleIdentifiers {
			get {
				var cultures = CultureInfo.GetCultures (CultureTypes.AllCultures);
				var ids = new System.Collections.Generic.List<string> ();
				foreach (var culture in cultures)
					if (culture.Name.Length > 0)
						ids.Add (culture.Name.Replace ('-', '_'));
				return ids.ToArray ();
			}
		}

		// Display names are in this locale's language where .NET knows it, else in English.
		public string GetIdentifierDisplayName (string value)
		{
			CultureInfo culture;
			try {
				culture = CultureInfo.GetCultureInfo (value.Replace ('_', '-'));
			} catch (CultureNotFoundException) {
				return null;
			}
			return identifier.Length == 0 ? culture.EnglishName : culture.DisplayName;
		}
	}
}
