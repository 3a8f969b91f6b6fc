/*
 * Builds image and font resources in memory or from disk, posts them to a session controller, and
 * checks what becomes of them. The tests cover rendering in a loaded storyboard, logging of an
 * image that fails to load, one registration per font face, UIImage loaders looking at posted
 * images first, and placeholders for resources the document names but nobody posted. In the first
 * test the resources are posted before the document loads, so the storyboard's references can
 * resolve to them. CaptureErrors and TeeWriter let a test read standard error while it still
 * reaches the console.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Text;
using MonoTouch.Design;
using MonoTouch.Design.Server;
using MonoTouch.UIKit;
using SkiaSharp;
using Xamarin.Interface.Dynamic;
using Xunit;

namespace MonoTouch.Design.Tests
{
	public class ResourceTests
	{
		// DejaVu Sans, from the fonts-dejavu-core package on every machine of this kind (free licence: Bitstream Vera derived,
		// see /usr/share/doc/fonts-dejavu-core/copyright).
		const string FontPath = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
		/// <summary>
		/// Resource name for the regular face; FontIsRegisteredOncePerResourceName posts it twice
		/// to test de-duplication.
		/// </summary>
		const string FontResource = "DejaVuSans.ttf";

		// A teal PNG of 8x8 pixels.
		static byte [] TealPng ()
		{
			// Erase fills every pixel, and SKColor's three-argument form is opaque, so each pixel
			// reads back as (0,128,128) after lossless PNG encoding.
			using (var bitmap = new SKBitmap (8, 8)) {
				bitmap.Erase (new SKColor (0, 128, 128));
				using (var data = bitmap.Encode (SKEncodedImageFormat.Png, 100))
					return data.ToArray ();
			}
		}

		static ImageResource Image (string name, byte [] content)
		{
			// The declared Size of 40x40 is independent of the 8x8 pixels in the content, and
			// GetImage later reports this declared size.
			return new ImageResource { Type = ImageResource.ResourceType.Image, ResourceName = name, Content = content, Size = new SizeF (40, 40) };
		}

		static ImageResource Font (string name)
		{
			// Fonts carry no Size; the bytes are read from disk on each call.
			return new ImageResource { Type = ImageResource.ResourceType.Font, ResourceName = name, Content = File.ReadAllBytes (FontPath) };
		}

		[Fact]
		public void PostedImageAndFontRenderInTheDocument ()
		{
			var controller = CustomControlTests.OpenWithCustomControls ("resources-render");
			controller.PostResources (Image ("logo.png", TealPng ()), Font (FontResource));
			var document = (ModelObject) controller.LoadFullXml (TestEnvironment.Document ("Custom.storyboard"));

			var imageView = CustomControlTests.Find (document, "Img-aa-bbb");
			Assert.Null (imageView.Error);
			CustomControlTests.AssertColor (0, 128, 128, CustomControlTests.Pixel (imageView, 20, 20));
			// MyView's icon, a runtime attribute of type image, draws the posted image over its purple fill.
			var myView = CustomControlTests.Find (document, "My1-aa-bbb");
			CustomControlTests.AssertColor (0, 128, 128, CustomControlTests.Pixel (myView, 20, 20));
			// At (90,50) the test expects no icon, so the purple fill shows.
			CustomControlTests.AssertColor (128, 0, 128, CustomControlTests.Pixel (myView, 90, 50));

			Assert.Contains (controller.FontLibrary.UserFonts, f => f.FontFamily == "DejaVu Sans" && f.AvailableStyles.Contains ("DejaVuSans"));
			var label = (ProxiedView) CustomControlTests.Find (document, "Lbl-aa-bbb");
			var font = ((UILabel) label.ProxiedObject).Font;
			Assert.Equal ("DejaVuSans", font.Name);
			Assert.Equal (24, font.PointSize);
			var systemLabel = CustomControlTests.Find (document, "Sys-aa-bbb");
			Assert.NotNull (label.RenderedImage);
			// A label in the default system font must render differently, showing the posted font
			// changed the drawing.
			Assert.NotEqual (systemLabel.RenderedImage, label.RenderedImage);
		}

		[Fact]
		public void ImageThatFailsToLoadIsSkippedAndLogged ()
		{
			TestEnvironment.Init ();
			var controller = new SessionController ("resources-bad-image");
			// The unreadable image is posted before the good one, so the good one loading proves a
			// failure does not stop the rest of the batch.
			var log = CaptureErrors (() => controller.PostResources (
				Image ("bad.png", Encoding.ASCII.GetBytes ("no image")), Image ("good.png", TealPng ())));

			Assert.Contains ("Could not load image resource 'bad.png'", log);
			Assert.Null (controller.ImageResources.GetImage ("bad.png"));
			Assert.Equal (new SizeF (40, 40), controller.ImageResources.GetImage ("good.png").Size);
			// A name without extension finds the .png.
			Assert.Same (controller.ImageResources.GetImage ("good.png"), controller.ImageResources.GetImage ("good"));
		}

		[Fact]
		public void FontIsRegisteredOncePerResourceName ()
		{
			TestEnvironment.Init ();
			var controller = new SessionController ("resources-font");
			controller.PostResources (Font (FontResource));
			// Posting the same resource name a second time must not add a second entry.
			controller.PostResources (Font (FontResource));
			// The same face under another name is already registered: logged, not added.
			controller.PostResources (Font ("Copy of DejaVuSans.ttf"));

			var userFonts = controller.FontLibrary.UserFonts;
			// One entry after three posts: two under one name, and one of the same face under a
			// new name.
			Assert.Single (userFonts);
			Assert.Equal ("DejaVu Sans", userFonts [0].FontFamily);
			// The controller and its session expose the same font library instance.
			Assert.Same (controller.Session.FontLibrary, controller.FontLibrary);
			Assert.Equal (new [] { "DejaVuSans" }, UIFont.FontNamesForFamilyName ("DejaVu Sans"));
			Assert.Equal ("DejaVu Sans", UIFont.FromName ("DejaVuSans", 12).FamilyName);

			// A face other than the family's plain one joins the user fonts under its family.
			controller.PostResources (new ImageResource { Type = ImageResource.ResourceType.Font, ResourceName = "DejaVuSans-Bold.ttf", Content = File.ReadAllBytes (FontPath.Replace (".ttf", "-Bold.ttf")) });
			// The Bold path is derived from FontPath, "…/DejaVuSans.ttf" becoming
			// "…/DejaVuSans-Bold.ttf".
			Assert.Contains (controller.FontLibrary.UserFonts, f => f.FontFamily == "DejaVu Sans" && f.AvailableStyles.Contains ("DejaVuSans-Bold"));
		}

		[Fact]
		public void ImageLoadersAskThePostedImagesFirst ()
		{
			TestEnvironment.Init ();
			var controller = new SessionController ("resources-swizzle");
			controller.PostResources (Image ("swizzled.png", TealPng ()));
			// Makes this manager the one the UIImage loaders consult; the FromBundle checks below
			// depend on it.
			controller.ImageResources.SetCurrent ();

			var posted = controller.ImageResources.GetImage ("swizzled.png");
			Assert.Same (posted, UIImage.FromBundle ("swizzled.png"));
			Assert.Same (posted, UIImage.FromBundle ("swizzled"));
			Assert.Null (UIImage.FromBundle ("never-posted.png"));

			// An unknown name falls through to the original loader, which reads the file.
			var path = Path.Combine (Path.GetTempPath (), "resources-swizzle-" + Guid.NewGuid () + ".png");
			File.WriteAllBytes (path, TealPng ());
			try {
				var loaded = UIImage.FromFile (path);
				Assert.NotNull (loaded);
				Assert.NotSame (posted, loaded);
				// 8x8 is the PNG's real pixel size, unlike the 40x40 declared for posted images.
				Assert.Equal (new SizeF (8, 8), loaded.Size);
			} finally {
				File.Delete (path);
			}
		}

		[Fact]
		public void DocumentResourcesBecomePlaceholdersOfTheirSize ()
		{
			TestEnvironment.Init ();
			var controller = new SessionController ("resources-placeholders");
			// Nothing is posted here, so every image comes from the document alone.
			var document = (ModelObject) controller.LoadFullXml (TestEnvironment.Document ("Custom.storyboard"));

			Assert.Equal (new SizeF (60, 30), controller.ImageResources.GetImage ("missing.png").Size);
			Assert.Equal (new SizeF (40, 40), controller.ImageResources.GetImage ("logo.png").Size);
			var missing = CustomControlTests.Find (document, "Mis-aa-bbb");
			Assert.Null (missing.Error);
			Assert.NotNull (missing.RenderedImage);
		}

		// What the code logs to standard error while the action runs (other writers keep getting it).
		static string CaptureErrors (Action action)
		{
			var previous = Console.Error;
			var copy = new StringWriter ();
			var tee = new TeeWriter (previous, copy);
			Console.SetError (tee);
			// Console.SetError installs a synchronized wrapper rather than tee itself, so the
			// installed writer is read back for the comparison in finally.
			var installed = Console.Error;
			try {
				action ();
			} finally {
				// Restores the previous writer only if the action did not install its own in the
				// meantime.
				if (Console.Error == installed)
					Console.SetError (previous);
			}
			return copy.ToString ();
		}

		/// <summary>
		/// Only Write(char) is overridden; TextWriter's other Write overloads fall back to it, so
		/// every write reaches both writers.
		/// </summary>
		class TeeWriter : TextWriter
		{
			readonly TextWriter first, second;

			public TeeWriter (TextWriter first, TextWriter second)
			{
				this.first = first;
				this.second = second;
			}

			public override Encoding Encoding {
				get { return first.Encoding; }
			}

			public override void Write (char value)
			{
				first.Write (value);
				// The copy is a plain StringWriter, so writes from several threads are serialized
				// with a lock.
				lock (second)
					second.Write (value);
			}
		}
	}
}
