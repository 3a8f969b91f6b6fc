using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Xamarin.Interface.Serialization;

namespace Xamarin.Interface.Model
{
	/// <summary>
	/// What a session tells the designer when it opens: the versions it renders with, Xcode's
	/// designer data, fonts, locales, predefined colours and the loaded assemblies.
	/// </summary>
	public class DesignSession
	{
		public DesignSession ()
		{
		}

		public DesignSession (string id)
		{
			Id = id;
		}

		public string Id { get; set; }

		[XmlIgnore]
		public Version IosVersion { get; set; }

		[XmlIgnore]
		public Version XcodeVersion { get; set; }

		// XmlSerializer cannot write a Version, so the two go out as their text.
		[XmlElement ("IosVersion")]
		public string IosVersionText {
			get { return IosVersion == null ? null : IosVersion.ToString (); }
			set { IosVersion = value == null ? null : Version.Parse (value); }
		}

		[XmlElement ("XcodeVersion")]
		public string XcodeVersionText {
			get { return XcodeVersion == null ? null : XcodeVersion.ToString (); }
			set { XcodeVersion = value == null ? null : Version.Parse (value); }
		}

		public DataPackEntry[] DataPack { get; set; }
		public FontLibrary FontLibrary { get; set; }
		public SerializableDictionary<string> LocaleRegistry { get; set; }
		public PredefinedColor[] DefaultPredefinedColors { get; set; }
		public string[] LoadedAssemblies { get; set; }

		/// <summary>
		/// Reads CFBundleShortVersionString from the Contents/Info.plist of an Xcode install; throws
		/// when the file or the key is missing or the value is no version.
		/// </summary>
		public static Version ReadXcodeVersion (string xcodeAppRoot)
		{
			var plist = XDocument.Load (Path.Combine (xcodeAppRoot, "Contents", "Info.plist"));
			var key = plist.Descendants ("key").First (k => k.Value == "CFBundleShortVersionString");
			var value = key.ElementsAfterSelf ().First ();
			return Version.Parse (value.Value.Trim ());
		}
	}
}
