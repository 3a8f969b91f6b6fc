using System;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using MonoTouch.Design;
using MonoTouch.Design.Server;
using MonoTouch.UIKit;
using Xamarin.Interface.ViewHierarchy;
using Xunit;

namespace MonoTouch.Design.Tests
{
	// Storyboards and xibs parsed into the model and the native objects it proxies.
	public class ParserTests
	{
		static T Native<T> (Storyboard storyboard, string id) where T : class
		{
			return (T) ((ProxiedUiKitObject) storyboard.FindById (id)).ProxiedObject;
		}

		[Fact]
		public void StoryboardBecomesScenesControllersViewsAndNativeObjects ()
		{
			var storyboard = (Storyboard) RenderTests.Session ("parse-storyboard").LoadFullXml (TestEnvironment.Document ("Main.storyboard"));

			var controllers = storyboard.Scenes.Select (s => s.ViewController).ToArray ();
			Assert.Equal (new [] { typeof (UINavigationController), typeof (UIViewController), typeof (UITabBarController), typeof (UIViewController),
				typeof (UITableViewController), typeof (UITableViewController), typeof (UICollectionViewController), typeof (UIViewController) },
				controllers.Select (c => c.ProxiedObject.GetType ()));
			Assert.IsType<ProxiedNavigationController> (controllers [0]);
			Assert.Same (storyboard.FindById ("NAV-ct-001"), storyboard.InitialViewController);

			// The parsed view is the one the controller's View gives (loadView is swizzled to install it).
			var main = (ProxiedViewController) storyboard.FindById ("MAI-vc-001");
			Assert.Same (main.View.ProxiedObject, ((UIViewController) main.ProxiedObject).View);
			Assert.Equal (new [] { "MAI-lb-001", "MAI-bt-001", "MAI-iv-001", "MAI-rd-001", "MAI-hd-001", "MAI-cr-001", "MAI-cf-001", "MAI-sg-001", "MAI-uk-001" },
				main.View.Subviews.Select (v => v.Id));
			Assert.IsType<UILabel> (main.View.Subviews [0].ProxiedObject);
			Assert.IsType<UIButton> (main.View.Subviews [1].ProxiedObject);
			Assert.IsAssignableFrom<UIImageView> (main.View.Subviews [2].ProxiedObject);
			Assert.Same (main.View.ProxiedObject, ((UIView) main.View.Subviews [0].ProxiedObject).Superview);

			// Segues, outlets, layout guides and constraints as the document states them.
			var segue = controllers [0].Segues.Single ();
			Assert.Equal ("MAI-vc-001", segue.Destination);
			Assert.Equal ("root", segue.RichKind);
			Assert.Equal ("tab", controllers [2].Segues.Single ().RichKind);
			var outlets = ((ProxiedView) storyboard.FindById ("TBL-tv-001")).Outlets;
			Assert.Equal (new [] { "dataSource", "delegate" }, outlets.Select (o => o.Property));
			Assert.All (outlets, o => Assert.Equal ("TBL-vc-001", o.Destination));
			Assert.Equal (new [] { "top", "bottom" }, main.LayoutGuides.Select (g => g.Type));
			var toGuide = main.View.Constraints.Single (c => c.Id == "MAI-c2-001");
			Assert.Equal ("MAI-lb-001", toGuide.FirstItem);
			Assert.Equal (LayoutAttribute.Top, toGuide.FirstAttribute);
			Assert.Equal ("MAI-tg-001", toGuide.SecondItem);
			Assert.Equal (LayoutAttribute.Bottom, toGuide.SecondAttribute);
			Assert.Equal (8, toGuide.Constant);
			Assert.Equal (750, ((NSLayoutConstraint) toGuide.ProxiedObject).Priority);
			// An aspect ratio, written as a ratio, gives a native constraint.
			var aspect = ((ProxiedView) storyboard.FindById ("MAI-cr-001")).Constraints.Single ();
			Assert.Null (aspect.Error);
			Assert.NotNull (aspect.ProxiedObject);
			var width = ((ProxiedView) storyboard.FindById ("MAI-cf-001")).Constraints.Last ();
			Assert.Equal ("MAI-cf-001", width.FirstItem);
			Assert.Equal (200, width.Constant);

			// Property values from the document.
			var label = Native<UILabel> (storyboard, "MAI-lb-001");
			Assert.Equal ("Hello", label.Text);
			Assert.Equal (17, label.Font.PointSize);
			Assert.Equal (UIColorConverter.ColorToString (UIColor.DarkTextColor), UIColorConverter.ColorToString (label.TextColor));
			Assert.Equal ("#ffff0000", UIColorConverter.ColorToString (Native<UIView> (storyboard, "MAI-rd-001").BackgroundColor));
			var button = Native<UIButton> (storyboard, "MAI-bt-001");
			Assert.Equal ("Press", button.Title (UIControlState.Normal));
			Assert.Equal ("Pressed", button.Title (UIControlState.Highlighted));
			Assert.Equal (new RectangleF (20, 46, 120, 30), button.Frame);
			Assert.Equal (new [] { "First", "Second" }, ((ProxiedView) storyboard.FindById ("MAI-sg-001")).Subviews.Select (s => ((UILabel) ((UIView) s.ProxiedObject).Subviews [0]).Text));

			// A hidden view stays visible at half alpha; a runtime attribute sets the layer's corner radius.
			var hidden = Native<UIView> (storyboard, "MAI-hd-001");
			Assert.False (hidden.Hidden);
			Assert.Equal (0.5f, hidden.Alpha);
			Assert.Equal (8, Native<UIView> (storyboard, "MAI-cr-001").Layer.CornerRadius);

			// The toolbar's fixed space keeps its width and the flexible one takes what is left.
			var items = ((ProxiedView) storyboard.FindById ("TLB-tb-001")).Subviews;
			Assert.Equal (42, items [3].Frame.Width);
			Assert.Equal (600, items.Last ().Frame.Right + items [0].Frame.X, 0);
			Assert.All (items.Skip (1), item => Assert.True (item.Frame.X > 0 && item.Frame.X >= items [Array.IndexOf (items, item) - 1].Frame.Right));
		}

		[Fact]
		public void ControllerWithoutAViewGetsAPlaceholderTitledFromItsType ()
		{
			var document = XElement.Parse (@"<document type=""com.apple.InterfaceBuilder3.CocoaTouch.Storyboard.XIB"" version=""3.0"" toolsVersion=""10117"" targetRuntime=""iOS.CocoaTouch"" useAutolayout=""YES"" useTraitCollections=""YES"">
    <scenes>
        <scene sceneID=""PLC-sc-001"">
            <objects>
                <tableViewController id=""PLC-vc-001"" sceneMemberID=""viewController""/>
            </objects>
        </scene>
    </scenes>
</document>");
			var storyboard = (Storyboard) RenderTests.Session ("parse-placeholder").LoadFullXml (document);
			var controller = storyboard.Scenes.Single ().ViewController;
			var view = ((UIViewController) controller.ProxiedObject).View;
			Assert.IsType<PlaceholderView> (view);
			Assert.Contains ("\"Table View Controller\"", view.ToString ());
			Assert.Null (controller.Error);
			Assert.NotNull (controller.RenderedImage);
		}

		[Fact]
		public void ModelOnlyParseKeepsTheElementsAndMakesNoNativeObjects ()
		{
			var document = TestEnvironment.Document ("Main.storyboard");
			var storyboard = (Storyboard) new Parser ().Parse (document, DeviceFamily.iPhone);

			Assert.Same (document, storyboard.Element);
			Assert.Equal (8, storyboard.Scenes.Count);
			var models = storyboard.WalkChildren ().ToArray ();
			var elements = document.Descendants ().ToList ();
			Assert.All (models, m => Assert.Contains (m.Element, elements));
			Assert.All (models.OfType<ProxiedUiKitObject> (), m => Assert.Null (m.ProxiedObject));
			var label = (ProxiedView) storyboard.FindById ("MAI-lb-001");
			Assert.Same (elements.Single (e => (string) e.Attribute ("id") == "MAI-lb-001"), label.Element);
			Assert.Equal (new RectangleF (30, 8, 120, 21), label.Frame);
			// The plain parser skips what it does not know.
			Assert.Null (storyboard.FindById ("MAI-uk-001").Error);
		}

		[Fact]
		public void MisplacedViewIsLaidOutFromItsConstraintsWhenTheSizeClassAsks ()
		{
			var any = (Storyboard) RenderTests.Session ("parse-misplaced-any").LoadFullXml (TestEnvironment.Document ("Main.storyboard"));
			Assert.Equal (30, ((ProxiedView) any.FindById ("MAI-lb-001")).Frame.X);

			var controller = RenderTests.Session ("parse-misplaced-compact");
			controller.SizeClass = SizeClass.WidthCompact | SizeClass.HeightRegular;
			var document = TestEnvironment.Document ("Main.storyboard");
			var compact = (Storyboard) controller.LoadFullXml (document);
			var label = (ProxiedView) compact.FindById ("MAI-lb-001");
			Assert.Equal (SizeClass.WidthCompact | SizeClass.HeightRegular, compact.CurrentSizeClass);
			Assert.Equal (new RectangleF (20, 8, 120, 21), label.Frame);
			Assert.Equal (20, ((UIView) label.ProxiedObject).Frame.X);
			// The frame is kept in the size class's variation of the document.
			Assert.Equal ("20", (string) label.GetVariation (controller.SizeClass).Element ("rect").Attribute ("x"));
			Assert.Equal (new SizeF (400, 800), ((Scene) compact.FindById ("MAI-sc-001")).Frame.Size);
		}

		[Fact]
		public void FramesFollowTheMostSpecificVariationAndTheStrongerConstraints ()
		{
			var document = XElement.Parse (@"<document type='com.apple.InterfaceBuilder3.CocoaTouch.Storyboard.XIB' version='3.0' useAutolayout='YES' useTraitCollections='YES' initialViewController='Vc1-aa-001'><scenes><scene sceneID='Sc1-aa-001'><objects>
<viewController id='Vc1-aa-001' sceneMemberID='viewController'><view key='view' id='Rv1-aa-001'><rect key='frame' x='0.0' y='0.0' width='600' height='600'/><subviews>
<view translatesAutoresizingMaskIntoConstraints='NO' id='Vv1-aa-001'><rect key='frame' x='250' y='280' width='100' height='40'/>
<constraints><constraint firstAttribute='width' constant='100' id='Cw1-aa-001'/><constraint firstAttribute='height' constant='40' id='Ch1-aa-001'/></constraints>
<variation key='heightClass=compact-widthClass=compact'><rect key='frame' x='150' y='180' width='100' height='40'/></variation>
<variation key='widthClass=compact'><rect key='frame' x='150' y='280' width='100' height='40'/></variation></view>
<view translatesAutoresizingMaskIntoConstraints='NO' id='Ww1-aa-001'><rect key='frame' x='250' y='330' width='100' height='40'/>
<constraints><constraint firstAttribute='width' constant='100' id='Cw2-aa-001'/><constraint firstAttribute='height' constant='40' id='Ch2-aa-001'/></constraints></view></subviews>
<constraints><constraint firstItem='Vv1-aa-001' firstAttribute='centerX' secondItem='Rv1-aa-001' secondAttribute='centerX' id='Cx1-aa-001'/>
<constraint firstItem='Vv1-aa-001' firstAttribute='centerY' secondItem='Rv1-aa-001' secondAttribute='centerY' id='Cy1-aa-001'/>
<constraint firstItem='Ww1-aa-001' firstAttribute='top' secondItem='Vv1-aa-001' secondAttribute='bottom' constant='10' id='Ct2-aa-001'/>
<constraint firstItem='Ww1-aa-001' firstAttribute='leading' secondItem='Rv1-aa-001' secondAttribute='leading' constant='10' priority='750' id='Cl2-aa-001'/>
<constraint firstItem='Ww1-aa-001' firstAttribute='centerX' secondItem='Rv1-aa-001' secondAttribute='centerX' id='Cx2-aa-001'/></constraints></view></viewController>
</objects></scene></scenes></document>");
			var controller = RenderTests.Session ("parse-variation-order");
			controller.SizeClass = SizeClass.HeightCompact | SizeClass.WidthCompact;
			var storyboard = (Storyboard) controller.LoadFullXml (document, true);

			// The compact-compact frame wins over the compact-width one written after it; a required
			// centre wins over an optional leading, and a sibling placed below does not move its anchor.
			Assert.Equal (new RectangleF (150, 180, 100, 40), ((ProxiedView) storyboard.FindById ("Vv1-aa-001")).Frame);
			Assert.Equal (new RectangleF (150, 230, 100, 40), ((ProxiedView) storyboard.FindById ("Ww1-aa-001")).Frame);
		}
	}
}
