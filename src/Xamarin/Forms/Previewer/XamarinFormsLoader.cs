using System;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Previewer
{
	/// <summary>
	/// Finds the Forms platform assembly, initialises Forms and creates the platform.
	/// </summary>
	public abstract class XamarinFormsLoader
	{
		Assembly platformAssembly;

		public abstract string PlatformAssemblyName { get; }

		/// <summary>
		/// The platform assembly: one already loaded (LoadAssemblies loads from bytes) or, failing
		/// that, the one loaded by name, whose load error names the missing assembly.
		/// </summary>
		protected Assembly XamarinFormsPlatform {
			get {
				if (platformAssembly == null) {
					platformAssembly = AppDomain.CurrentDomain.GetAssemblies ()
						.FirstOrDefault (a => a.GetName ().Name == PlatformAssemblyName);
					if (platformAssembly == null)
						platformAssembly = Assembly.Load (new AssemblyName (PlatformAssemblyName));
				}
				return platformAssembly;
			}
		}

		protected abstract object CreateXamarinFormsPlatform ();

		public abstract void Init ();

		public object LoadPlatform ()
		{
			var assembly = XamarinFormsPlatform;
			if (assembly.GetType ("Xamarin.Forms.Forms") == null || assembly.GetType (PlatformAssemblyName + ".Platform") == null)
				throw new XamarinFormsTooOldException ();

			Init ();
			return CreateXamarinFormsPlatform ();
		}
	}
}
