/*
 * iOS loader that uses reflection on the XamarinFormsPlatform assembly. It creates that assembly's
 * Platform object and calls Forms.Init.
 */
using System;
using System.Reflection;

namespace Xamarin.Forms.Previewer
{
	public class XamarinFormsLoaderiOS : XamarinFormsLoader
	{
		public XamarinFormsLoaderiOS ()
		{
		}

		public override string PlatformAssemblyName {
			get {
				return "Xamarin.Forms.Platform.iOS";
			}
		}

		protected override object CreateXamarinFormsPlatform ()
		{
			var platformType = XamarinFormsPlatform.GetType (
				String.Concat (PlatformAssemblyName, ".Platform"));
			// The true argument lets Activator use a non-public constructor.
			var platform = Activator.CreateInstance (platformType, true);
			return platform;
		}

		public override void Init ()
		{
			var initType = XamarinFormsPlatform.GetType (
				"Xamarin.Forms.Forms");
			
			var initMethod = initType.GetMethod ("Init");

			// Init is invoked as a static method with no arguments.
			initMethod.Invoke (null, null);
		}
	}

	public class XamarinFormsTooOldException : Exception
	{
		public XamarinFormsTooOldException ()
		{
		}
	}
}
