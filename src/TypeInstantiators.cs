/*
 * Builds UIKit and Foundation objects from the XML element held by a ParseContext, with one static
 * method per element kind. Each method reads attributes with fallback values and turns attribute
 * strings into enum values through XmlToEnum or ToDesignerEnum before returning a configured
 * instance. Container controllers are filled with placeholder views or placeholder controllers.
 * Nested elements such as frames and layouts are passed back to context.Parser.ParseCore with a
 * child ParseContext. Constraints look up their items in context.Cache, so those items must be
 * created before the constraints that refer to them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	static class TypeInstantiators
	{
		/// <summary>
		/// A blur effect is used only when a blurEffect child carries a non-empty style. A missing
		/// child, a missing style or an empty style all fall through to a plain UIVisualEffectView
		/// with no effect.
		/// </summary>
		public static UIVisualEffectView CreateVisualEffectView (ParseContext context)
		{
			XElement blurEffect = context.AsXElement.Element ("blurEffect");

			if (blurEffect != null) {
				string style = blurEffect.AttributeOrDefault ("style", null);

				// create the UIVisualEffectView
				if (!string.IsNullOrEmpty (style)) {
					UIBlurEffect effect = UIBlurEffect.FromStyle (XmlEnumMapper.XmlToEnum<UIBlurEffectStyle> (style));
					return new UIVisualEffectView (effect);
				}
			}

			return new UIVisualEffectView ();
		}

		/// <summary>
		/// The root is a bare UIViewController whose PlaceholderView shows a title and a hint text,
		/// so the navigation controller has something to display.
		/// </summary>
		public static UINavigationController CreateNavigationController (ParseContext context)
		{
			var viewController = new UIViewController {
				View = new PlaceholderView ("Navigation Controller",
					"Ctrl+drag from here to set root view controller.",
					PlaceholderStyle.ViewController)
			};

			return new UINavigationController (viewController);
		}

		public class PageViewControllerDelegate : UIPageViewControllerDelegate
		{
			/// <summary>
			/// Returning the controller's current spine location keeps the spine unchanged when the
			/// interface orientation changes. This keeps the number of controllers set at creation
			/// matching the spine.
			/// </summary>
			public override UIPageViewControllerSpineLocation GetSpineLocation (UIPageViewController pageViewController, UIInterfaceOrientation orientation)
			{
				return pageViewController.SpineLocation;
			}
		}

		// keep the delegates alive
		static List<PageViewControllerDelegate> Delegates = new List<PageViewControllerDelegate>();

		/// <summary>
		/// When their attributes are absent, transitionStyle, navigationOrientation and
		/// spineLocation fall back to PageCurl, Horizontal and Min.
		/// </summary>
		public static UIPageViewController CreatePageViewController (ParseContext context)
		{
			var transitionStyle = UIPageViewControllerTransitionStyle.PageCurl;

			if (context.AsXElement.Attribute ("transitionStyle") != null)
				transitionStyle = context.AsXElement.AttributeOrDefault ("transitionStyle", null).XmlToEnum<UIPageViewControllerTransitionStyle> ();

			var navigationOrientation = UIPageViewControllerNavigationOrientation.Horizontal;

			if (context.AsXElement.Attribute ("navigationOrientation") != null)
				navigationOrientation = context.AsXElement.AttributeOrDefault ("navigationOrientation", null).XmlToEnum<UIPageViewControllerNavigationOrientation> ();

			var spineLocation = UIPageViewControllerSpineLocation.Min;

			if (context.AsXElement.Attribute ("spineLocation") != null)
				spineLocation = context.AsXElement.AttributeOrDefault ("spineLocation", null).XmlToEnum<UIPageViewControllerSpineLocation> ();

			var pageViewController = new UIPageViewController (transitionStyle, navigationOrientation, spineLocation);

			// The count is read back from the constructed controller. A Mid spine shows two pages
			// side by side and needs two view controllers, while Min or Max needs one; for
			// example, a Mid spine yields two placeholder controllers.
			int numberOfControllers = pageViewController.SpineLocation == UIPageViewControllerSpineLocation.Mid ? 2 : 1;
			var controllers = new UIViewController[numberOfControllers];

			for (int i = 0; i < controllers.Length; i ++)
				controllers [i] = new UIViewController {
					View = new PlaceholderView ("Page View Controller", PlaceholderStyle.ViewController)
				};

			// The pages are set without animation and without a completion handler.
			pageViewController.SetViewControllers (controllers, UIPageViewControllerNavigationDirection.Forward, false, null);
			var pageDelegate = new PageViewControllerDelegate ();
			pageViewController.Delegate = pageDelegate;
			// Each call adds one entry and nothing in this class removes it, so the list grows
			// with every page view controller created.
			Delegates.Add (pageDelegate);
			// Reading View makes UIKit load the controller's view before the controller is
			// returned. KeepAlive keeps that view referenced up to this point.
			GC.KeepAlive (pageViewController.View);
			return pageViewController;
		}

		public static UISplitViewController CreateSplitViewController (ParseContext context)
		{
			// Both slots get identical placeholder controllers, which fill the master and detail
			// positions.
			var result = new UISplitViewController {
				ViewControllers = new UIViewController[]{
					new PlaceholderViewController("Split View Controller",
						"Ctrl+drag from here to set master/detail.",
						PlaceholderStyle.ViewController),
					new PlaceholderViewController("Split View Controller",
						"Ctrl+drag from here to set master/detail.",
						PlaceholderStyle.ViewController)
				}
			};

			// PreferredDisplayMode exists only from iOS 8 on, so older systems keep the default
			// mode. PrimaryHidden hides the master placeholder.
			if (ServerParser.AtLeastiOS8)
				result.PreferredDisplayMode = UISplitViewControllerDisplayMode.PrimaryHidden;

			return result;
		}

		public static UITabBarController CreateTabBarController (ParseContext context)
		{
			var view = new PlaceholderView ("Tab Bar Controller", "Ctrl+drag from here to add a tab.", PlaceholderStyle.ViewController);
			var tabBarController = new UITabBarController ();
			// The placeholder goes into the controller's own view below the tab bar, so the bar is
			// drawn on top of it. Reading View here also loads the controller's view.
			tabBarController.View.InsertSubviewBelow (view, tabBarController.TabBar);
			return tabBarController;
		}

		public static UICollectionViewController CreateCollectionViewController (ParseContext context)
		{
			// Only the layout is taken from the nested view element. It is parsed recursively when
			// present, and a default flow layout is used otherwise.
			var view = context.AsXElement.ElementByKey ("view");
			var layout = view == null ? null : view.ElementByKey ("collectionViewLayout");
			var collectionViewLayout = layout == null ? new UICollectionViewFlowLayout () : (UICollectionViewLayout)context.Parser.ParseCore (new ParseContext (context, layout));

			// the controller managers the collectionView and its datasource.
			var viewController = new UICollectionViewController (collectionViewLayout);

			return viewController;
		}

		public static UICollectionView CreateCollectionView (ParseContext context)
		{
			var frame = context.AsXElement.ElementByKey ("frame");
			var layout = context.AsXElement.ElementByKey ("collectionViewLayout");

			// A missing frame gives RectangleF.Empty, and a missing layout gives a default flow
			// layout. Both present elements are parsed recursively through ParseCore.
			var rectangle = frame == null ? RectangleF.Empty : (RectangleF)context.Parser.ParseCore (new ParseContext (context, frame));
			var collectionViewLayout = layout == null ? new UICollectionViewFlowLayout () : (UICollectionViewLayout)context.Parser.ParseCore (new ParseContext (context, layout));

			var collectionView = new UICollectionView (rectangle, collectionViewLayout) {
				DataSource = new DesignCollectionViewSource (context)
			};

			// set the delegate ...
			if (collectionViewLayout is UICollectionViewFlowLayout) {
				// Only flow layouts get DesignCollectionViewDelegateFlowLayout, set through
				// WeakDelegate. Any other layout type leaves the delegate unset.
				collectionView.WeakDelegate = new DesignCollectionViewDelegateFlowLayout (context);
			}

			return collectionView;
		}

		public static UICollectionViewFlowLayout CreateCollectionViewFlowLayout (ParseContext context)
		{
			var result = new UICollectionViewFlowLayout ();
			// Each size falls back to SizeF.Empty when its key is absent.
			result.HeaderReferenceSize = 						context.AsXElement.GetSize ("headerReferenceSize") ?? SizeF.Empty;
			result.FooterReferenceSize = 						context.AsXElement.GetSize ("footerReferenceSize") ?? SizeF.Empty;
			result.ItemSize = 									context.AsXElement.GetSize ("itemSize") ?? SizeF.Empty;

			// A missing sectionInset is replaced by an empty inset element, so every edge reads 0.
			var element = context.AsXElement.ElementByKey ("sectionInset") ?? new XElement ("inset");
			// UIEdgeInsets takes top, left, bottom and right in that order, so minY maps to top,
			// minX to left, maxY to bottom and maxX to right.
			result.SectionInset = new UIEdgeInsets (
				element.AttributeOrDefault<float>("minY", 0f),
				element.AttributeOrDefault<float>("minX", 0f),
				element.AttributeOrDefault<float>("maxY", 0f),
				element.AttributeOrDefault<float>("maxX", 0f)
			);

			result.MinimumInteritemSpacing = 					context.AsXElement.AttributeOrDefault<float> ("minimumInteritemSpacing" , 0.0f);
			result.MinimumLineSpacing = 						context.AsXElement.AttributeOrDefault<float> ("minimumLineSpacing", 0.0f);
			// Without a scrollDirection attribute the layout scrolls vertically.
			result.ScrollDirection = 							context.AsXElement.AttributeOrDefault ("scrollDirection", "vertical").XmlToEnum<UICollectionViewScrollDirection> ();
			return result;
		}

		public static UIBarButtonItem CreateBarButtonItem (ParseContext context)
		{
			var attr = context.AsXElement.Attribute ("systemItem");

			// An element with no systemItem attribute yields a plain item with no custom view.
			if (attr == null)
				return new UIBarButtonItem ();
			else {
				UIView view = null;
				var item = attr.Value.XmlToEnum<UIBarButtonSystemItem> ();

				if (item == UIBarButtonSystemItem.FlexibleSpace)
					view = new FlexibleSpaceView ();

				if (item == UIBarButtonSystemItem.FixedSpace)
					view = new FixedSpaceView ();

				// Flexible and fixed spaces get a FlexibleSpaceView or a FixedSpaceView as
				// CustomView. Every other system item gets CustomView set to null.
				return new UIBarButtonItem (item) { CustomView = view };
			}
		}

		public static UITableViewCell CreateTableViewCell (ParseContext context)
		{
			UITableViewCell result;
			var element = context.AsXElement;
			var styleAttribute = element.Attribute ("style");
			var style = styleAttribute == null ? (UITableViewCellStyle?) null : styleAttribute.Value.XmlToEnum<UITableViewCellStyle> ();

			// With a style attribute, the cell is built with that style. Without one, it goes
			// through NativeExtensions.UITableViewCellWithFrameReuseIdentifier with an empty
			// frame. A missing reuseIdentifier passes null in both branches.
			if (style != null) {
				result = new UITableViewCell ((UITableViewCellStyle)style,
									element.AttributeOrDefault ("reuseIdentifier", null));
			} else
				result = NativeExtensions.UITableViewCellWithFrameReuseIdentifier (RectangleF.Empty, element.AttributeOrDefault ("reuseIdentifier", null));

			return result;
		}

		public static UITableView CreateTableView (ParseContext context)
		{
			var element = context.AsXElement;
			UITableView result;
			var style = element.Attribute ("style");

			// A style attribute chooses the UITableViewStyle with an empty frame; otherwise the
			// default constructor is used.
			if (style == null)
				result = new UITableView ();
			else
				result = new UITableView (RectangleF.Empty, style.Value.XmlToEnum<UITableViewStyle> ());

			var dataMode = element.Attribute ("dataMode");

			// The footer placeholder's subtitle follows dataMode: "prototypes" gives Prototype
			// Content and "static" gives Static Content. Any other value, or no attribute, gives a
			// placeholder with a title only.
			if (dataMode != null && dataMode.Value == "prototypes")
				result.TableFooterView = new PlaceholderView ("Table View", "Prototype Content", PlaceholderStyle.TableView);
			else if (dataMode != null && dataMode.Value == "static") {
				result.TableFooterView = new PlaceholderView ("Table View", "Static Content", PlaceholderStyle.TableView);
			} else {
				result.TableFooterView = new PlaceholderView ("Table View", PlaceholderStyle.TableView);
			}

			return result;
		}

		public static UIActivityIndicatorView CreateActivityView (ParseContext context)
		{
			// Setting HidesWhenStopped to false and Hidden to false keeps the indicator visible
			// even though it is never started.
			return new UIActivityIndicatorView {
				HidesWhenStopped = false,
				Hidden = false
			};
		}

		public static UITextField CreateTextField (ParseContext context)
		{
			// These settings are fixed and do not depend on any attribute of the element.
			return new UITextField {
				AutocapitalizationType = UITextAutocapitalizationType.None,
				AdjustsFontSizeToFitWidth = true
			};
		}

		public static UILabel CreateLabel (ParseContext context)
		{
			return new UILabel { BackgroundColor = UIColor.Clear };
		}

		public static UIImageView CreateImageView (ParseContext context)
		{
			return new DesignerImageView ();
		}

		public static UIScrollView CreateScrollView (ParseContext context)
		{
			return new DesignerScrollView ();
		}

		public static UISlider CreateSlider (ParseContext context)
		{
			var element = context.AsXElement;
			var slider = new UISlider ();

			var value = element.AttributeOrDefault ("value", null);
			var minValue = element.AttributeOrDefault ("minValue", null);
			var maxValue = element.AttributeOrDefault ("maxValue", null);

			// The bounds are applied before the value because UISlider clamps its value into the
			// current range. For example, value 50 with maxValue 100 would otherwise be clamped to
			// the default maximum of 1.
			if (maxValue != null) {
				slider.MaxValue = maxValue.ToDesignerFloat ();
			}
			if (minValue != null) {
				slider.MinValue = minValue.ToDesignerFloat ();
			}

			if (value != null) {
				slider.Value = value.ToDesignerFloat ();
			}

			return slider;
		}

		public static UIButton CreateButton (ParseContext context)
		{
			var element = context.AsXElement;
			var type = element.Attribute ("buttonType");

			// With no buttonType attribute, the plain constructor is used; otherwise
			// UIButton.FromType is called with the mapped enum.
			return type == null ? new UIButton () : UIButton.FromType (type.Value.XmlToEnum<UIButtonType> ());
		}

		public static UITabBarItem CreateTabBarItem (ParseContext context)
		{
			var element = context.AsXElement;
			var type = element.Attribute ("systemItem");

			// System items are created with tag 0.
			return type == null ? new UITabBarItem () : new UITabBarItem (type.Value.XmlToEnum<UITabBarSystemItem> (), 0);
		}

		public static NSTextTab CreateTextTab (ParseContext context)
		{
			var alignment 		= XmlEnumMapper.XmlToEnum<UITextAlignment> (context.AsXElement.AttributeOrDefault ("alignment", null));
			// A missing location gives 0, and the tab is created with an empty options dictionary.
			var location 		= context.AsXElement.AttributeOrDefault<float> ("location" , 0.0f);

			return new NSTextTab (alignment, location, new NSDictionary ());
		}

		/// <summary>
		/// A model with one component and five rows. GetTitle indexes the array directly with the
		/// row number.
		/// </summary>
		private class DefaultPickerViewModel : UIPickerViewModel
		{
			private static readonly string [] defaultValues = new string [] { "Cambridge", "Boston", "Dublin", "San Francisco", "Belfort" };

			public override int GetComponentCount (UIPickerView picker)
			{
				return 1;
			}

			public override int GetRowsInComponent (UIPickerView picker, int component)
			{
				return defaultValues.Length;
			}

			public override string GetTitle (UIPickerView picker, int row, int component)
			{
				return defaultValues [row];
			}
		}

		public static UIPickerView CreatePickerView (ParseContext context)
		{
			var result = new UIPickerView ();
			result.Model = new DefaultPickerViewModel ();
			// The indicator is on only when the element has no showsSelectionIndicator attribute.
			// It is off whenever the attribute is present, whatever its value.
			result.ShowSelectionIndicator = context.AsXElement.Attribute ("showsSelectionIndicator") == null;
			// Selects row 2, the middle of the five rows, in component 0 without animation.
			result.Select (2, 0, false);
			return result;
		}

		public static UIPageControl CreatePageControl (ParseContext context)
		{
			var element = context.AsXElement;

			// Missing attributes give page 0 of 3 pages.
			return new UIPageControl {
				CurrentPage = element.AttributeOrDefault<int> ("currentPage", 0),
				Pages = element.AttributeOrDefault<int> ("numberOfPages", 3)
			};
		}

		public static UIView CreateView (ParseContext context)
		{
			// Only a containerView element gets the titled placeholder; every other view kind is
			// an empty UIView.
			if (context.LocalName == "containerView") {
				return new PlaceholderView ("Container View", PlaceholderStyle.CenterView);
			} else {
				return new UIView ();
			}
		}

		public static UIEdgeInsets CreateEdgeInset (ParseContext context)
		{
			// This uses the same edge mapping as SectionInset, with each absent coordinate read as
			// 0.
			return new UIEdgeInsets (context.AsXElement.AttributeOrDefault<float> ("minY", 0.0f),
							   context.AsXElement.AttributeOrDefault<float> ("minX", 0.0f),
							   context.AsXElement.AttributeOrDefault<float> ("maxY", 0.0f),
							   context.AsXElement.AttributeOrDefault<float> ("maxX", 0.0f));
		}

		public static NSData CreateMutableData (ParseContext context)
		{
			return CreateMutableData (context.AsXElement);
		}

		/// <summary>
		/// The element's text content is converted with NSData.FromString. This overload lets
		/// CreateTimeZone pass a child element directly.
		/// </summary>
		static NSData CreateMutableData (XElement element)
		{
			return NSData.FromString (element.Value);
		}

		public static NSDate CreateDate (ParseContext context)
		{
			var element = context.AsXElement;
			var v = element.Attribute ("timeIntervalSinceReferenceDate");
			// The attribute holds seconds since the Foundation reference date. It is parsed with
			// the invariant culture so that a decimal point reads the same under every locale; for
			// example, "0.5" means half a second after that date.
			double interval = double.Parse (v.Value, CultureInfo.InvariantCulture.NumberFormat);
			return NSDate.FromTimeIntervalSinceReferenceDate (interval);
		}

		public static NSLocale CreateLocale (ParseContext context)
		{
			var element = context.AsXElement;
			var localeIdentifier = element.Attribute ("localeIdentifier");

			return new NSLocale (localeIdentifier.Value);
		}

		public static NSTimeZone CreateTimeZone (ParseContext context)
		{
			var element = context.AsXElement;
			// The first child element supplies the zone data and the name attribute supplies the
			// identifier. First throws InvalidOperationException when the element has no children.
			var data = element.Elements ().First ();
			var name = element.Attribute ("name");
			return new NSTimeZone (name.Value, CreateMutableData (data));
		}

		public static IUILayoutSupport CreateLayoutGuide (ParseContext context)
		{
			UIViewController controller;

			// The controller comes either from a Scene's ViewController or from the
			// ProxiedViewController that owns a LayoutGuides parent. Any other parent throws
			// NotSupportedException.
			if (context.ParentModel is Scene) {
				Scene scene = (Scene)context.ParentModel;
				controller = (UIViewController)scene.ViewController.ProxiedObject;
			} else if (context.ParentModel is LayoutGuides && context.ParentModel.Parent is ProxiedViewController) {
				controller = (UIViewController)((ProxiedViewController)context.ParentModel.Parent).ProxiedObject;
			} else {
				throw new NotSupportedException ();
			}

			// The type attribute, or null when it is absent, is passed to the controller's
			// CreateLayoutGuide.
			return controller.CreateLayoutGuide (context.AsXElement.AttributeOrDefault ("type", null));
		}

		public static NSLayoutConstraint CreateConstraint (ParseContext context)
		{
			var element = context.AsXElement;
			IosDocument doc = context.Storyboard;
			// With no storyboard there is no size class, and the constant is read without one.
			SizeClass? sizeClass = doc == null ? null : doc.CurrentSizeClass;

			var firstItemKey	= element.AttributeOrDefault ("firstItem", null);
			var secondItemKey	= element.AttributeOrDefault ("secondItem", "");
			// When a size class is set, the constant is read for it; the fallback is "0".
			var constant 		= element.AttributeOrDefault ("constant", sizeClass, "0").ToDesignerFloat ();
			var multiplier 		= element.AttributeOrDefault ("multiplier", "1").ToDesignerMultiplier ();
			var firstAttribute 	= element.AttributeOrDefault ("firstAttribute", "NoAttribute").ToDesignerEnum<NSLayoutAttribute> ();
			var secondAttribute	= element.AttributeOrDefault ("secondAttribute", "NoAttribute").ToDesignerEnum<NSLayoutAttribute> ();
			var relation 		= element.AttributeOrDefault ("relation", "Equal").ToDesignerEnum<NSLayoutRelation> ();
			// Priority defaults to 1000, the required level.
			var priority		= element.AttributeOrDefault ("priority", "1000").ToDesignerFloat ();

			// take care of the "nil" reference.
			if (firstItemKey == null && element.Parent != null && (element.Parent.Parent != null))
				firstItemKey = (string)element.Parent.Parent.Attribute ("id");

			// find those items, they cannot be found here since they're constraints ... but 
			// handle them with care because they might be layout guides and won't need any reference here.
			object firstItem, secondItem;
			// Items are looked up among objects already created during parsing. A key with no
			// entry leaves its item null.
			context.Cache.TryGetValue (firstItemKey, out firstItem);
			context.Cache.TryGetValue (secondItemKey, out secondItem);

			// Returning null drops the constraint when the first item is missing or when either
			// side is a layout guide. A null second item is passed through to Create, as a
			// constraint on a single item.
			if (firstItem == null || firstItem is IUILayoutSupport || secondItem is IUILayoutSupport) {
				return null;
			}

			var constraint = NSLayoutConstraint.Create ((INativeObject)firstItem, firstAttribute, relation, (INativeObject)secondItem, secondAttribute, multiplier, constant);
			// Priority is set after creation because Create takes no priority argument.
			constraint.Priority = priority;
			return constraint;
		}
	}
}
