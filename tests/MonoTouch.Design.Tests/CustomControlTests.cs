using System;
using System.IO;
using System.Linq;
using MonoTouch.Design;
using MonoTouch.Design.Server;
using MonoTouch.UIKit;
using SkiaSharp;
using Xamarin.Interface.Dynamic;
using Xamarin.Interface.ViewHierarchy;
using Xunit;

namespace MonoTouch.Design.Tests
{
	// tests/CustomControls (built beside the tests) posted as the designer posts it; each load makes a fresh copy of its types and statics.
	public class CustomControlTests
	{
		/// <summary>
		/// CustomControls.dll must sit beside the test assembly; otherwise ReadAllBytes throws
		/// FileNotFoundException before any session work.
		/// </summary>
		internal static SessionController OpenWithCustomControls (string id)
		{
			TestEnvironment.Init ();
			var controller = new SessionController (id);
			controller.LoadAssemblies (new [] {
				new AssemblyResource { Name = "CustomControls.dll", Content = File.ReadAllBytes (Path.Combine (AppContext.BaseDirectory, "CustomControls.dll")) }
			});
			return controller;
		}

		internal static VisualObject Find (ModelObject document, string id)
		{
			// Single throws when the id matches no element or several, so a missing or repeated id
			// fails the test here.
			return document.WalkChildren ().OfType<VisualObject> ().Single (v => v.Id == id);
		}

		// The colour of the rendered PNG at a point of the view (renders are at scale 2).
		internal static SKColor Pixel (VisualObject view, float x, float y)
		{
			Assert.NotNull (view.RenderedImage);
			return RenderTests.Pixel (view.RenderedImage, x, y);
		}

		internal static void AssertColor (byte r, byte g, byte b, SKColor actual)
		{
			// Packs the channels as 0xRRGGBB, without alpha: (128, 0, 128) gives 0x800080.
			RenderTests.AssertColor ((uint) (r << 16 | g << 8 | b), actual);
		}

		[Fact]
		public void CustomClassRendersThroughTheLoadedAssembly ()
		{
			var controller = OpenWithCustomControls ("custom-render");
			var document = (ModelObject) controller.LoadFullXml (TestEnvironment.Document ("Custom.storyboard"));

			var myView = Find (document, "My1-aa-bbb");
			Assert.Null (myView.Error);
			var native = ((ProxiedView) myView).ProxiedObject;
			Assert.Equal ("CustomControls.MyView", native.GetType ().FullName);
			Assert.StartsWith ("<MyView:", native.ToString ());
			// AwakeCalled is static, hence the null target; fresh statics per load keep another
			// test's session from having set it.
			Assert.True ((bool) native.GetType ().GetProperty ("AwakeCalled").GetValue (null));
			// Purple is the fill that AwakeFromNib sets; grey would mean it never ran.
			AssertColor (128, 0, 128, Pixel (myView, 90, 50));
		}

		[Fact]
		public void ThrowingCustomClassesBecomeErrorsWhileTheRestRenders ()
		{
			var controller = OpenWithCustomControls ("custom-errors");
			var document = (ModelObject) controller.LoadFullXml (TestEnvironment.Document ("Custom.storyboard"));

			// The designer never runs the managed default constructor: the view renders in its background colour.
			var ctor = (ProxiedView) Find (document, "Ctr-aa-bbb");
			Assert.Null (ctor.Error);
			Assert.Equal ("CustomControls.ThrowingCtorView", ctor.ProxiedObject.GetType ().FullName);
			AssertColor (0, 128, 255, Pixel (ctor, 30, 30));

			var draw = (ProxiedView) Find (document, "Drw-aa-bbb");
			Assert.Equal ("ThrowingDrawView cannot draw", draw.Error.Message);
			// A view whose Draw throws is swapped for a placeholder that keeps its real type and
			// still renders.
			Assert.IsType<PlaceholderView> (draw.ProxiedObject);
			Assert.Equal ("CustomControls.ThrowingDrawView", ((PlaceholderView) draw.ProxiedObject).ActualType.FullName);
			Assert.NotNull (draw.RenderedImage);

			var info = controller.CustomClassManager.TryGetCustomClassInfo ("ThrowingStaticView");
			// A throwing static constructor is recorded on the class info as
			// TypeInitializationException, and its elements fall back to placeholders.
			Assert.IsType<TypeInitializationException> (info.StaticCtorException);
			var stat = (ProxiedView) Find (document, "Stc-aa-bbb");
			Assert.Contains ("CustomControls.ThrowingStaticView", stat.Error.Message);
			Assert.IsType<PlaceholderView> (stat.ProxiedObject);
			Assert.NotNull (stat.RenderedImage);

			// Not a view: reported, and the element's own type renders instead.
			var notAView = (ProxiedView) Find (document, "Nav-aa-bbb");
			Assert.Equal ("Custom class of type 'CustomControls.NotAView' is not a subclass of 'MonoTouch.UIKit.UIView'", notAView.Error.Message);
			Assert.Equal (typeof (UIView), notAView.ProxiedObject.GetType ());
			AssertColor (0, 204, 0, Pixel (notAView, 40, 30));

			// Every other element of the same document still loads and renders without an error.
			foreach (var id in new [] { "VC1-aa-bbb", "Vw1-aa-bbb", "My1-aa-bbb", "Img-aa-bbb", "Emb-aa-bbb", "Lbl-aa-bbb" }) {
				Assert.Null (Find (document, id).Error);
				Assert.NotNull (Find (document, id).RenderedImage);
			}
		}

		[Fact]
		public void CustomClassesAreFoundByTheirObjectiveCName ()
		{
			var manager = OpenWithCustomControls ("custom-names").CustomClassManager;
			Assert.Equal ("CustomControls.MyView", manager.ToType ("MyView").FullName);
			var info = manager.TryGetCustomClassInfo ("MyView");
			Assert.Equal ("MyView", info.ObjCTypeName);
			Assert.Same (manager.ToType ("MyView"), info.Type);
			Assert.Null (info.StaticCtorException);
			// NotAView is registered though it is not a view; the view check comes when an element
			// uses it.
			Assert.Equal ("CustomControls.NotAView", manager.ToType ("NotAView").FullName);

			// Unknown and null names give null rather than throwing; Add returns null for string.
			Assert.Null (manager.ToType ("Unknown"));
			Assert.Null (manager.ToType (null));
			Assert.Null (manager.TryGetCustomClassInfo ("Unknown"));
			Assert.Null (manager.TryGetCustomClassInfo (null));
			Assert.Null (manager.Add (typeof (string)));
		}

		[Fact]
		public void EmbeddedImageIsFoundUnderItsUnmangledName ()
		{
			var controller = OpenWithCustomControls ("custom-embedded");
			// Embedded as "__monotouch_content_Images_fstar__icon.png".
			var image = controller.ImageResources.GetImage ("Images/star_icon.png");
			Assert.NotNull (image);
			Assert.Equal (16, image.Size.Width);
			// A name left in its mangled form finds nothing.
			Assert.Null (controller.ImageResources.GetImage ("Images_fstar__icon.png"));

			var document = (ModelObject) controller.LoadFullXml (TestEnvironment.Document ("Custom.storyboard"));
			var view = Find (document, "Emb-aa-bbb");
			Assert.Null (view.Error);
			AssertColor (250, 140, 0, Pixel (view, 16, 4));
		}
	}
}
