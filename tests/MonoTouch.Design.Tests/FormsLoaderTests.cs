using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Previewer;
using Xunit;

namespace MonoTouch.Design.Tests
{
	// The loader takes the first loaded assembly of the platform's name for the whole process, so the
	// three cases run in one test, in order: none, a collectible one that is too old, the stand-in.
	public class FormsLoaderTests
	{
		const string PlatformName = "Xamarin.Forms.Platform.iOS";

		static int LoadedPlatforms ()
		{
			return AppDomain.CurrentDomain.GetAssemblies ().Count (a => a.GetName ().Name == PlatformName);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static WeakReference LoadTooOldPlatform ()
		{
			var builder = AssemblyBuilder.DefineDynamicAssembly (new AssemblyName (PlatformName), AssemblyBuilderAccess.RunAndCollect);
			var module = builder.DefineDynamicModule (PlatformName);
			// An older Forms: the Forms type but no Xamarin.Forms.Platform.iOS.Platform.
			module.DefineType ("Xamarin.Forms.Forms", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed).CreateType ();
			Assert.Throws<XamarinFormsTooOldException> (() => new XamarinFormsLoaderiOS ().LoadPlatform ());
			return new WeakReference (builder);
		}

		[Fact]
		public void LoaderNeedsTheAssemblyAndItsTypesThenCreatesThePlatform ()
		{
			Assert.Equal (0, LoadedPlatforms ());
			var none = Assert.Throws<FileNotFoundException> (() => new XamarinFormsLoaderiOS ().LoadPlatform ());
			Assert.Contains (PlatformName, none.Message);

			var tooOld = LoadTooOldPlatform ();
			for (int i = 0; i < 20 && tooOld.IsAlive; i++) {
				GC.Collect ();
				GC.WaitForPendingFinalizers ();
			}
			Assert.Equal (0, LoadedPlatforms ());

			// The test project embeds the stand-in's bytes; LoadAssemblies loads the posted bytes the same way.
			byte[] bytes;
			using (var stream = typeof (FormsLoaderTests).Assembly.GetManifestResourceStream (PlatformName + ".dll"))
			using (var memory = new MemoryStream ()) {
				stream.CopyTo (memory);
				bytes = memory.ToArray ();
			}
			var platformAssembly = Assembly.Load (bytes);
			var forms = platformAssembly.GetType ("Xamarin.Forms.Forms");
			Assert.False ((bool) forms.GetProperty ("IsInitialized").GetValue (null));

			var platform = new XamarinFormsLoaderiOS ().LoadPlatform ();
			Assert.Equal (platformAssembly.GetType (PlatformName + ".Platform"), platform.GetType ());
			Assert.True ((bool) forms.GetProperty ("IsInitialized").GetValue (null));
		}
	}
}
