using MonoTouch.Design;

namespace Xamarin.Interface.Model
{
	/// <summary>
	/// The fonts the designer may offer: the device's font families, its system fonts and the
	/// fonts posted as resources in this process.
	/// </summary>
	public class FontLibrary
	{
		public class FontInfo
		{
			public string FontFamily { get; set; }
			public string[] AvailableStyles { get; set; }
		}

		public class SystemFontInfo
		{
			public string Name { get; set; }
			public string FontFamily { get; set; }
			public string[] FontStyles { get; set; }
			public DeviceFamily[] SupportedDevices { get; set; }
		}

		public FontInfo[] Fonts { get; set; }
		public SystemFontInfo[] SystemFonts { get; set; }
		public FontInfo[] UserFonts { get; set; }

		public FontLibrary ()
		{
			Fonts = new FontInfo [0];
			SystemFonts = new SystemFontInfo [0];
			UserFonts = new FontInfo [0];
		}
	}
}
