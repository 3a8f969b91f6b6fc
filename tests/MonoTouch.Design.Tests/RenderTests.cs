using System;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using MonoTouch.Design;
using MonoTouch.Design.Server;
using MonoTouch.UIKit;
using SkiaSharp;
using Xamarin.Interface.ViewHierarchy;
using Xunit;

namespace MonoTouch.Design.Tests
{
	// The load commands through SessionController and the results the server sends back.
	public class RenderTests
	{
		internal static SessionController Session (string id)
		{
			TestEnvironment.Init ();
			return new SessionController (id);
		}

		internal static string Rect (float x, float y, float width, float height)
		{
			return BaseUIKitTypeConverter.ToString<RectangleF> (new RectangleF (x, y, width, height));
		}

		// The pixel at a point of a PNG rendered at the renderer's scale.
		internal static SKColor Pixel (byte[] png, float x, float y)
		{
			using (var bitmap = SKBitmap.Decode (png))
				return bitmap.GetPixel ((int) (x * Renderer.ScaleFactor), (int) (y * Renderer.ScaleFactor));
		}

		internal static void AssertColor (uint rgb, SKColor actual)
		{
			var expected = new SKColor (rgb | 0xff000000);
			Assert.True (Math.Abs (expected.Red - actual.Red) < 8 && Math.Abs (expected.Green - actual.Green) < 8 && Math.Abs (expected.Blue - actual.Blue) < 8,
				string.Format ("expected {0}, got {1}", expected, actual));
		}

		static SizeF PixelSize (byte[] png)
		{
			using (var bitmap = SKBitmap.Decode (png))
				return new SizeF (bitmap.Width, bitmap.Height);
		}

		[Fact]
		public void LoadFullXmlAnswersFramesImagesAndErrorsForEveryObject ()
		{
			var document = TestEnvironment.Document ("Main.storyboard");
			var storyboard = (Storyboard) Session ("render-full").LoadFullXml (document, viewsToHide: new [] { "MAI-rd-001" });
			var results = RenderResult.Collect (storyboard);
			// A view the designer asks to hide is drawn at alpha 0.
			Assert.Equal (0, ((UIView) ((ProxiedView) storyboard.FindById ("MAI-rd-001")).ProxiedObject).Alpha);
			var byId = results.Where (r => r.Id != null).ToDictionary (r => r.Id);

			foreach (var element in document.Descendants ().Where (e => e.Attribute ("id") != null)) {
				var rect = element.Elements ("rect").FirstOrDefault (r => (string) r.Attribute ("key") == "frame");
				if (rect != null)
					Assert.Equal (Rect ((float) rect.Attribute ("x"), (float) rect.Attribute ("y"), (float) rect.Attribute ("width"), (float) rect.Attribute ("height")), byId [(string) element.Attribute ("id")].Frame);
			}
			Assert.Equal (8, storyboard.Scenes.Count);
			Assert.All (storyboard.Scenes, scene => Assert.Equal (Rect (0, 0, 600, 600), byId [scene.Id].Frame));

			// Every controller and view has a PNG of its content size at scale 2, but the bars and items
			// that their containers draw.
			Assert.Equal (new [] { "NAV-br-001", "MAI-ni-001", "TAB-br-001", "TCH-ti-001" },
				results.Where (r => r.RenderedImage == null).Select (r => r.Id).Except (storyboard.Scenes.Select (s => s.Id)));
			foreach (var result in results.Where (r => r.RenderedImage != null)) {
				var size = BaseUIKitTypeConverter.FromString<SizeF> (result.ContentSize);
				Assert.Equal (new SizeF (size.Width * 2, size.Height * 2), PixelSize (result.RenderedImage));
			}

			// A table's content size follows its footer placeholder, stretched to the table's bottom.
			Assert.Equal ("600, 600", byId ["TBL-tv-001"].ContentSize);
			// A collection cell shows its content view's colour, with the designer's white border.
			AssertColor (0x0000ff, Pixel (byId ["COL-vc-001"].RenderedImage, 25, 25));
			AssertColor (0xffffff, Pixel (byId ["COL-vc-001"].RenderedImage, 49.5f, 25));

			// The cell without a reuse identifier and the unknown element carry their errors; the rest renders.
			Assert.Equal (new [] { "MAI-uk-001", "COL-ce-002" }, results.Where (r => r.Error != null).Select (r => r.Id));
			Assert.Equal ("Could not parse element 'fancyWidget'", byId ["MAI-uk-001"].Error);
			Assert.Equal ("Collection view cells must have reuse identifiers.", byId ["COL-ce-002"].Error);
			Assert.NotNull (byId ["COL-ce-001"].RenderedImage);

			// Two required constraints fixing the label's width to 100 and 200 conflict; nothing else does.
			Assert.Equal (new [] { "MAI-w1-001", "MAI-w2-001" }, byId ["MAI-cf-001"].ConflictingConstraints);
			Assert.Equal (1, results.Count (r => r.ConflictingConstraints != null && r.ConflictingConstraints.Length > 0));
			Assert.Equal (Rect (0, 0, 320, 20), byId ["MAI-vc-001"].StatusBarFrame);
		}

		[Fact]
		public void ControllerImageShowsColoursTextAndRuntimeAttributesAtTheirPlaces ()
		{
			var storyboard = (Storyboard) Session ("render-pixels").LoadFullXml (TestEnvironment.Document ("Main.storyboard"));
			var png = ((VisualObject) storyboard.FindById ("MAI-vc-001")).RenderedImage;
			// The root view sits below the navigation bar at 64, its subviews at their frames in it.
			AssertColor (0xff0000, Pixel (png, 70, 64 + 121));
			// A hidden view is shown at half alpha on the white view.
			AssertColor (0x8080ff, Pixel (png, 170, 64 + 121));
			// layer.cornerRadius from the runtime attributes rounds the green view's corner.
			AssertColor (0x008000, Pixel (png, 260, 64 + 121));
			AssertColor (0xffffff, Pixel (png, 221, 64 + 97));
			// The navigation bar, the label's and the button's text.
			AssertColor (0xf7f7f7, Pixel (png, 5, 30));
			Assert.Contains (Enumerable.Range (20, 60), x => Pixel (png, x, 64 + 20).Red < 0x40);
			Assert.Contains (Enumerable.Range (40, 80), x => Pixel (png, x, 64 + 62).Blue > 0xc0 && Pixel (png, x, 64 + 62).Red < 0x40);
		}

		[Fact]
		public void XibViewRendersAtItsFrameWithItsSimulatedMetrics ()
		{
			var xib = (Xib) Session ("render-xib").LoadFullXml (TestEnvironment.Document ("View.xib"));
			var view = xib.Objects.OfType<ProxiedView> ().Single ();
			Assert.True (view.HasSimulatedMetrics);
			Assert.Equal (new RectangleF (0, 0, 320, 480), view.Frame);
			Assert.Equal (new SizeF (640, 960), PixelSize (view.RenderedImage));
			AssertColor (0x0000ff, Pixel (view.RenderedImage, 300, 470));
			AssertColor (0x00ff00, Pixel (view.RenderedImage, 41, 101));
			AssertColor (0x00ff00, Pixel (view.RenderedImage, 139, 199));
			AssertColor (0x0000ff, Pixel (view.RenderedImage, 141, 201));
		}

		[Fact]
		public void ControllerSimulatingATabBarIsEmbeddedAndSizedLessTheBars ()
		{
			var storyboard = (Storyboard) Session ("render-tab").LoadFullXml (TestEnvironment.Document ("Main.storyboard"));
			var child = (ProxiedViewController) storyboard.FindById ("TCH-vc-001");
			Assert.IsType<SimulatedTabBarMetrics> (storyboard.CalculateMetrics (child).BottomBar);
			var native = (UIViewController) child.ProxiedObject;
			Assert.NotNull (native.TabBarController);
			Assert.Equal (new RectangleF (0, 0, 600, 551), child.View.Frame);
			AssertColor (0xffff00, Pixel (child.RenderedImage, 300, 540));
			AssertColor (0xf7f7f7, Pixel (child.RenderedImage, 5, 560));
		}

		[Fact]
		public void TranslucentBarsLeaveTheViewUnderThemAndXcodeElementNamesParse ()
		{
			var controller = Session ("render-bars");
			var storyboard = (Storyboard) controller.LoadFullXml (TestEnvironment.Document ("Bars.storyboard"));
			var results = RenderResult.Collect (storyboard).Where (r => r.Id != null).ToDictionary (r => r.Id);
			// Under a translucent navigation bar the root view keeps its place and size, and the bar draws over it.
			Assert.Equal (Rect (0, 0, 600, 600), results ["8bC-Xf-vdC"].Frame);
			AssertColor (0xf7f7f7, Pixel (results ["BYZ-38-t0r"].RenderedImage, 5, 30));
			// Xcode writes a long-press recognizer as pongPressGestureRecognizer.
			Assert.IsType<UILongPressGestureRecognizer> (controller.RootContext.Cache ["Lp2-Ty-4Ui"]);
			// A visual effect view's content view and its subviews are parsed onto the effect view's own content view.
			Assert.Null (results ["Ve1-Vw-6Hj"].Error);
			Assert.Null (results ["Ve3-Lb-8Kl"].Error);
			Assert.Equal (Rect (8, 8, 100, 21), results ["Ve3-Lb-8Kl"].Frame);
			Assert.NotNull (results ["Ve3-Lb-8Kl"].RenderedImage);
		}

		[Fact]
		public void LoadOptimisedXmlRendersTheGivenScenesInInputOrder ()
		{
			var controller = Session ("render-optimised");
			var document = TestEnvironment.Document ("Main.storyboard");
			controller.LoadFullXml (document);
			// The root view controller's scene first, though its navigation controller leads to it.
			var scenes = new [] { "MAI-sc-001", "NAV-sc-001" }.Select (id => document.Descendants ("scene").Single (s => (string) s.Attribute ("sceneID") == id)).ToArray ();
			var loaded = controller.LoadOptimisedXml (scenes, false, new [] { "MAI-rd-001" });

			Assert.Equal (new [] { "MAI-sc-001", "NAV-sc-001" }, loaded.Cast<Scene> ().Select (s => s.Id));
			Assert.Same (scenes [0], ((Scene) loaded [0]).Element);
			var main = ((Scene) loaded [0]).ViewController;
			Assert.Equal (new SizeF (1200, 1200), PixelSize (main.RenderedImage));
			// A view to hide is drawn at alpha 0.
			Assert.Equal (0, ((UIView) ((ProxiedView) main.View.Subviews [3]).ProxiedObject).Alpha);
			AssertColor (0xffffff, Pixel (main.RenderedImage, 70, 64 + 121));
			Assert.Same (loaded [0], controller.RootContext.Storyboard.FindById ("MAI-sc-001"));
		}

		[Fact]
		public void LoadBatchedXmlRendersViewsOfDifferentDocuments ()
		{
			var controller = Session ("render-batched");
			var xib = TestEnvironment.Document ("View.xib");
			var storyboard = TestEnvironment.Document ("Main.storyboard");
			var green = (ProxiedView) controller.LoadBatchedXml (xib, xib.Descendants ().Single (e => (string) e.Attribute ("id") == "XIB-gr-001"));
			var red = (ProxiedView) controller.LoadBatchedXml (storyboard, storyboard.Descendants ().Single (e => (string) e.Attribute ("id") == "MAI-rd-001"));

			Assert.Equal (new RectangleF (40, 100, 100, 100), green.Frame);
			Assert.Equal (new RectangleF (20, 96, 100, 50), red.Frame);
			AssertColor (0x00ff00, Pixel (green.RenderedImage, 50, 50));
			AssertColor (0xff0000, Pixel (red.RenderedImage, 50, 25));
			Assert.Equal (new SizeF (200, 100), PixelSize (red.RenderedImage));
			Assert.Null (controller.RootContext);
		}

		[Fact]
		public void LegacyUIPlacesViewsBelowTheStatusBar ()
		{
			NativeExtensions.ApplicationUsesLegacyUI = true;
			try {
				var storyboard = (Storyboard) Session ("render-legacy").LoadFullXml (TestEnvironment.Document ("Main.storyboard"));
				Assert.Equal (new RectangleF (0, 20, 600, 580), ((ProxiedViewController) storyboard.FindById ("TLB-vc-001")).View.Frame);
				Assert.Equal (new RectangleF (0, 20, 600, 531), ((ProxiedViewController) storyboard.FindById ("TCH-vc-001")).View.Frame);
				// The navigation controller's view is below the status bar, its bar at its top; a controller
				// simulating a navigation bar is shown full size, its bar below the status bar.
				Assert.Equal (new RectangleF (0, 64, 600, 536), ((ProxiedViewController) storyboard.FindById ("MAI-vc-001")).View.Frame);
				var bar = (UINavigationBar) ((ProxiedView) storyboard.FindById ("NAV-br-001")).ProxiedObject;
				Assert.Equal (new RectangleF (0, 0, 600, 44), bar.Frame);
				Assert.Equal (new RectangleF (0, 20, 600, 580), bar.Superview.Frame);
			} finally {
				NativeExtensions.ApplicationUsesLegacyUI = false;
			}
		}

		[Fact]
		public void PlaceholderImageHasTheAskedSizeAndShowsTheMountain ()
		{
			var image = ImageResourceManager.DrawPlaceholder (new SizeF (150, 150));
			var png = image.AsPNG ().ToArray ();
			using (var bitmap = SKBitmap.Decode (png)) {
				Assert.Equal (150, bitmap.Width);
				Assert.Equal (150, bitmap.Height);
				var mountain = bitmap.GetPixel (75, 135);
				Assert.True (mountain.Green > mountain.Red + 40 && mountain.Green > mountain.Blue + 40, mountain.ToString ());
			}
		}
	}
}
