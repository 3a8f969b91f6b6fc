/*
 * Translates between the names used in layout XML and the CLR world: element names to UIKit and
 * Foundation types, attribute names to properties, enum values, and text-style names to preferred
 * fonts. All lookup tables are static dictionaries built once when the class is first used. The
 * CLR-to-XML property table is filled in the static constructor by inverting the XML-to-CLR
 * property table. Both property lookups walk the base-type chain so that an entry for a base class
 * also serves its subclasses, and XML-to-CLR property lookups are cached per type and name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

using MonoTouch.AVKit;
using MonoTouch.CoreFoundation;
using MonoTouch.Foundation;
using MonoTouch.iAd;
using MonoTouch.GLKit;
using MonoTouch.MapKit;
using MonoTouch.ObjCRuntime;
using MonoTouch.SceneKit;
using MonoTouch.UIKit;

namespace MonoTouch.Design {
	public static class ServerTypeSystem {
		/// <summary>
		/// Memo of XmlPropertyToClrProperty keyed by the requested type and XML name; it also
		/// stores null results, so a failed lookup is not repeated.
		/// </summary>
		static readonly Dictionary<Tuple<Type, string>, PropertyInfo> cachedResults = new Dictionary<Tuple<Type, string>, PropertyInfo> ();
		/// <summary>
		/// Built once at type initialization, so the available styles depend on the OS version the
		/// process starts on.
		/// </summary>
		static readonly Dictionary<string, UIFont> UIFontStyleMap = CreateUIFontStyleMap ();
		/// <summary>
		/// Starts empty and is filled by the static constructor; it is keyed by (type, CLR name)
		/// and holds the XML name.
		/// </summary>
		static readonly Dictionary<Tuple<Type, string>, string> ClrToXmlPropMap = new Dictionary<Tuple<Type, string>, string> ();
		/// <summary>
		/// Keyed by (declaring type, XML attribute name) with the CLR property name as value; only
		/// names that differ beyond casing need an entry.
		/// </summary>
		static readonly Dictionary<Tuple<Type, string>, string> XmlToClrPropMap = CreateXmlToClrPropMap ();
		static readonly Dictionary<string, Type> XmlToClrTypeMap = CreateXmlToClrTypeMap ();
		/// <summary>
		/// Used instead of the main type map when the caller asks for WatchKit; every entry maps to
		/// UIViewController.
		/// </summary>
		static readonly Dictionary<string, Type> XmlWatchKitToClrTypeMap = CreateWatchKitXmlToClrTypeMap ();

		/// <summary>
		/// Field initializers run before this body, so XmlToClrPropMap is already built here. Add
		/// throws if two entries for the same type share one CLR name, which would make the whole
		/// type fail to initialize.
		/// </summary>
		static ServerTypeSystem ()
		{
			foreach (var p in XmlToClrPropMap)
				ClrToXmlPropMap.Add (Tuple.Create (p.Key.Item1, p.Value), p.Key.Item2);
		}

		/// <summary>
		/// Sorted alphabetically and copied to a new array on every call, so callers may change the
		/// result freely.
		/// </summary>
		public static string[] UIFontStyles {
			get { return UIFontStyleMap.Keys.OrderBy (s => s).ToArray (); }
		}

		/// <summary>
		/// Keys are the style names without any prefix, matching what FromXmlFontStyle leaves after
		/// stripping "UICTFontTextStyle".
		/// </summary>
		static Dictionary<string, UIFont> CreateUIFontStyleMap ()
		{
			var dictionary = new Dictionary<string, UIFont>();
			// On iOS older than 7 the map stays empty, so FromXmlFontStyle then falls back to the
			// body font for every style.
			if (ServerParser.IsIOS && !ServerParser.AtLeastiOS7)
				return dictionary;
			dictionary ["Body"] = UIFont.PreferredBody;
			dictionary ["Caption1"] = UIFont.PreferredCaption1;
			dictionary ["Caption2"] = UIFont.PreferredCaption2;
			dictionary ["Footnote"] = UIFont.PreferredFootnote;
			dictionary ["Headline"] = UIFont.PreferredHeadline;
			dictionary ["Subhead"] = UIFont.PreferredSubheadline;
			// The title and callout styles are added only off iOS or on iOS 9 and later; elsewhere
			// they are treated as unsupported.
			if (!ServerParser.IsIOS || ServerParser.AtLeastiOS9) {
				dictionary ["Title1"] = UIFont.PreferredTitle1;
				dictionary ["Title2"] = UIFont.PreferredTitle2;
				dictionary ["Title3"] = UIFont.PreferredTitle3;
				dictionary ["Callout"] = UIFont.PreferredCallout;
			}
			return dictionary;
		}

		static void TryAdd (Dictionary<string, NSString> dictionary, IntPtr uikit, string textStyle)
		{
			var constantSymbol = Dlfcn.GetStringConstant (uikit, textStyle);
			if (constantSymbol != null)
				dictionary.Add (textStyle.Replace ("UIFontTextStyle", "UICTFontTextStyle"), constantSymbol);
		}

		static Dictionary<string, Type> CreateWatchKitXmlToClrTypeMap ()
		{
			var dictionary = new Dictionary<string, Type> ();
			dictionary.Add ("controller", typeof(UIViewController));
			dictionary.Add ("controllerPlaceholder", typeof(UIViewController));
			dictionary.Add ("glanceController", typeof(UIViewController));
			dictionary.Add ("notificationController", typeof(UIViewController));
			return dictionary;
		}

		static Dictionary<string, Type> CreateXmlToClrTypeMap ()
		{
			var dictionary = new Dictionary<string, Type> ();
			dictionary.Add ("adBannerView", typeof(ADBannerView));
			dictionary.Add ("dataDetectorType", typeof(UIDataDetectorType));
			dictionary.Add ("datePicker", typeof(UIDatePicker));
			dictionary.Add ("mapView", typeof(MKMapView));
			dictionary.Add ("pickerView", typeof(UIPickerView));
			dictionary.Add ("pinchGestureRecognizer", typeof(UIPinchGestureRecognizer));
			dictionary.Add ("rotationGestureRecognizer", typeof(UIRotationGestureRecognizer));
			dictionary.Add ("screenEdgePanGestureRecognizer", typeof(UIScreenEdgePanGestureRecognizer));
			dictionary.Add ("searchDisplayController", typeof(UISearchDisplayController));
			dictionary.Add ("slider", typeof(UISlider));
			dictionary.Add ("stepper", typeof(UIStepper));
			dictionary.Add ("switch", typeof(UISwitch));
			dictionary.Add ("toolbar", typeof(UIToolbar));
			dictionary.Add ("webView", typeof(UIWebView));
			dictionary.Add ("activityIndicatorView", typeof(UIActivityIndicatorView));
			dictionary.Add ("attributedString", typeof(NSMutableAttributedString));
			dictionary.Add ("avPlayerViewController", typeof(AVPlayerViewController));
			dictionary.Add ("autoresizingMask", typeof(UIViewAutoresizing));
			dictionary.Add ("barButtonItem", typeof(UIBarButtonItem));
			dictionary.Add ("blurEffect", typeof(UIBlurEffect));
			dictionary.Add ("button", typeof(UIButton));
			dictionary.Add ("color", typeof(UIColor));
			dictionary.Add ("collectionReusableView", typeof(UICollectionReusableView));
			dictionary.Add ("collectionView", typeof(UICollectionView));
			dictionary.Add ("collectionViewCell", typeof(UICollectionViewCell));
			dictionary.Add ("collectionViewController", typeof(UICollectionViewController));
			dictionary.Add ("collectionViewLayout", typeof(UICollectionViewLayout));
			dictionary.Add ("collectionViewFlowLayout", typeof(UICollectionViewFlowLayout));
			dictionary.Add ("constraint", typeof(NSLayoutConstraint));
			dictionary.Add ("containerView", typeof(UIView));
			dictionary.Add ("control", typeof(UIControl));
			dictionary.Add ("customObject", typeof(NSObject));
			dictionary.Add ("date", typeof(NSDate));
			dictionary.Add ("dependencies", typeof(Dependencies));
			dictionary.Add ("deployment", typeof(Deployment));
			dictionary.Add ("development", typeof(Development));
			dictionary.Add ("extendedEdge", typeof(UIRectEdge));
			dictionary.Add ("rectEdge", typeof(UIRectEdge));
			dictionary.Add ("font", typeof(UIFont));
			dictionary.Add ("fontDescription", typeof(UIFont));
			dictionary.Add ("glkView", typeof (GLKView));
			dictionary.Add ("glkViewController", typeof (GLKViewController));
			dictionary.Add ("imageView", typeof(UIImageView));
			dictionary.Add ("inset", typeof(UIEdgeInsets));
			dictionary.Add ("edgeInsets", typeof(UIEdgeInsets));
			dictionary.Add ("integer", typeof(int));
			dictionary.Add ("label", typeof(UILabel));
			dictionary.Add ("locale", typeof(NSLocale));
			dictionary.Add ("mutableData", typeof(NSData));
			dictionary.Add ("mutableString", typeof(string));
			dictionary.Add ("navigationBar", typeof(UINavigationBar));
			dictionary.Add ("navigationController", typeof(UINavigationController));
			dictionary.Add ("navigationItem", typeof(UINavigationItem));
			dictionary.Add ("offsetWrapper", typeof(UIOffset));
			dictionary.Add ("pageControl", typeof(UIPageControl));
			dictionary.Add ("panGestureRecognizer", typeof(UIPanGestureRecognizer));
			dictionary.Add ("paragraphStyle", typeof(NSMutableParagraphStyle));
			dictionary.Add ("plugIn", typeof(Plugin));
			dictionary.Add ("pageViewController", typeof(UIPageViewController));
			dictionary.Add ("progressView", typeof(UIProgressView));
			dictionary.Add ("point", typeof(PointF));
			dictionary.Add ("pongPressGestureRecognizer", typeof(UILongPressGestureRecognizer));
			dictionary.Add ("real", typeof(float));
			dictionary.Add ("rect", typeof(RectangleF));
			dictionary.Add ("sceneKitView", typeof (SCNView));
			dictionary.Add ("scrollView", typeof(UIScrollView));
			dictionary.Add ("searchBar", typeof(UISearchBar));
			dictionary.Add ("segmentedControl", typeof(UISegmentedControl));
			dictionary.Add ("size", typeof(SizeF));
			dictionary.Add ("splitViewController", typeof(UISplitViewController));
			dictionary.Add ("splitViewDetailSimulatedSizeMetrics", typeof(SimulatedSplitViewDetailSizeMetrics));
			dictionary.Add ("splitViewMasterSimulatedSizeMetrics", typeof(SimulatedSplitViewMasterSizeMetrics));
			dictionary.Add ("stackView", typeof(UIStackView));
			dictionary.Add ("state", typeof(State));
			dictionary.Add ("string", typeof(string));
			dictionary.Add ("swipeGestureRecognizer", typeof(UISwipeGestureRecognizer));
			dictionary.Add ("tabBar", typeof(UITabBar));
			dictionary.Add ("tabBarController", typeof(UITabBarController));
			dictionary.Add ("tabBarItem", typeof(UITabBarItem));
			dictionary.Add ("tableView", typeof(UITableView));
			dictionary.Add ("tableViewCell", typeof(UITableViewCell));
			dictionary.Add ("tableViewController", typeof(UITableViewController));
			dictionary.Add ("tableViewSection", typeof(ProxiedTableViewSection));
			dictionary.Add ("tapGestureRecognizer", typeof(UITapGestureRecognizer));
			dictionary.Add ("textAttributes", typeof(UIStringAttributes));
			dictionary.Add ("textField", typeof(UITextField));
			dictionary.Add ("textTab", typeof(NSTextTab));
			dictionary.Add ("toolbarItems", typeof(ToolbarItems));
			dictionary.Add ("textView", typeof (UITextView));
			dictionary.Add ("timeZone", typeof(NSTimeZone));
			dictionary.Add ("view", typeof(UIView));
			dictionary.Add ("viewController", typeof(UIViewController));
			dictionary.Add ("viewControllerLayoutGuide", typeof(IUILayoutSupport));
			dictionary.Add ("viewControllerPlaceholder", typeof(UIViewController));
			dictionary.Add ("visualEffectView", typeof(UIVisualEffectView));
			dictionary.Add ("window", typeof(UIWindow));
			return dictionary;
		}

		/// <summary>
		/// Example: (UILabel, "numberOfLines") maps to "Lines", and the static constructor adds the
		/// reverse entry (UILabel, "Lines") to "numberOfLines".
		/// </summary>
		static Dictionary<Tuple<Type, string>, string> CreateXmlToClrPropMap ()
		{
			return new Dictionary<Tuple<Type, string>, string> {
				{ Tuple.Create (typeof (UISlider), "minimumValueImage"), "MinValueImage" },
				{ Tuple.Create (typeof (UISlider), "maximumValueImage"), "MaxValueImage" },
				{ Tuple.Create (typeof (UIDatePicker), "datePickerMode"), "Mode" },
				{ Tuple.Create (typeof (UIActivityIndicatorView), "style"), "ActivityIndicatorViewStyle" },
				{ Tuple.Create (typeof (UIButton), "fontDescription"), "Font" },
				{ Tuple.Create (typeof (UIControl), "contentHorizontalAlignment"), "HorizontalAlignment" },
				{ Tuple.Create (typeof (UIControl), "contentVerticalAlignment"), "VerticalAlignment" },
				{ Tuple.Create (typeof (UILabel), "adjustsFontSizeToFit"), "AdjustsFontSizeToFitWidth" },
				{ Tuple.Create (typeof (UILabel), "numberOfLines"), "Lines" },
				{ Tuple.Create (typeof (UILabel), "fontDescription"), "Font" },
				{ Tuple.Create (typeof (UILabel), "highlightedColor"), "HighlightedTextColor" },
				{ Tuple.Create (typeof (UIPageControl), "numberOfPages"), "Pages" },
				{ Tuple.Create (typeof (UIProgressView), "progressViewStyle"), "Style" },
				{ Tuple.Create (typeof (UISegmentedControl), "segmentControlStyle"), "ControlStyle" },
				{ Tuple.Create (typeof (UISegmentedControl), "selectedSegmentIndex"), "SelectedSegment" },
				{ Tuple.Create (typeof (UITableViewCell), "accessoryType"), "Accessory" },
				{ Tuple.Create (typeof (UITableViewCell), "editingAccessoryType"), "EditingAccessory" },
				{ Tuple.Create (typeof (UITextField), "adjustsFontSizeToFit"), "AdjustsFontSizeToFitWidth" },
				{ Tuple.Create (typeof (UITextField), "fontDescription"), "Font" },
				{ Tuple.Create (typeof (UIView), "autoresizesSubviews"), "AutosizesSubviews" },
				{ Tuple.Create (typeof (UIView), "clipsSubviews"), "ClipsToBounds" },
			};
		}

		/// <summary>
		/// Uses the declaring type, so the base-class walk starts at the class that declares the
		/// property rather than a subclass it was read from.
		/// </summary>
		public static string ClrPropertyToXmlProperty (PropertyInfo property)
		{
			return ClrPropertyToXmlProperty (property.DeclaringType, property.Name);
		}

		/// <summary>
		/// Example: (a UILabel subclass, "Lines") finds no entry for the subclass, moves to UILabel
		/// and returns "numberOfLines". Results are not cached here.
		/// </summary>
		public static string ClrPropertyToXmlProperty (Type type, string clrPropertyName)
		{
			string xmlPropertyName;

			while (type != null) {
				if (ClrToXmlPropMap.TryGetValue (Tuple.Create (type, clrPropertyName), out xmlPropertyName))
					return xmlPropertyName;
				type = type.BaseType;
			}

			// Reached only when no class in the chain up to object has an explicit mapping for
			// this name.
			return XmlEnumMapper.ToXmlCasing (clrPropertyName);
		}

		/// <summary>
		/// Returns null when the type has no public property with the resolved name; that null is
		/// cached like any other result.
		/// </summary>
		public static PropertyInfo XmlPropertyToClrProperty (Type type, string xmlProperty)
		{
			string clrNameString = null;

			PropertyInfo property;
			if (cachedResults.TryGetValue (Tuple.Create (type, xmlProperty), out property))
				return property;
			// Walks from the given type toward object and stops at the first class with an
			// explicit entry, so a subclass entry would take precedence over a base-class one.
			for (Type t = type; t != null; t = t.BaseType) {
				if (XmlToClrPropMap.TryGetValue (Tuple.Create (t, xmlProperty), out clrNameString))
					break;
				// TryGetValue sets the out value to null on a miss, and this assignment does the
				// same; either way the variable is null once the loop runs past the last class.
				clrNameString = null;
			}
			// Without an explicit mapping the XML name itself is used, relying on the
			// case-insensitive match below, e.g. "text" finds "Text".
			if (clrNameString == null)
				clrNameString = xmlProperty;
			// GetProperties returns public properties including inherited ones; if several match
			// ignoring case, the first in the returned order wins.
			property = type.GetProperties ().FirstOrDefault (p => p.Name.Equals (clrNameString, StringComparison.OrdinalIgnoreCase));
			// The key uses the original type, not the base class where a mapping was found, so
			// each subclass gets its own cache entry.
			cachedResults.Add (Tuple.Create (type, xmlProperty), property);
			return property;
		}

		/// <summary>
		/// Returns false with type set to null for unknown names. "nil" is the only name that
		/// succeeds while still giving a null type, so callers must check both.
		/// </summary>
		public static bool XmlTypeToClrType (string xmlType, out Type type, bool isWatchKit)
		{
			if (xmlType == "nil") {
				type = null;
				return true;
			}
			// The WatchKit table is used alone, with no fallback to the main table, so a name such
			// as "label" fails in WatchKit mode.
			if (isWatchKit)
				return XmlWatchKitToClrTypeMap.TryGetValue (xmlType, out type);
			return XmlToClrTypeMap.TryGetValue (xmlType, out type);
		}

		public static object XmlToEnum (Type enumType, string value)
		{
			object result = XmlEnumMapper.XmlToEnum (enumType, value);
			// When the application uses the legacy UI, LightContent and BlackOpaque are swapped in
			// both directions; other status-bar styles and all other enum types pass through
			// unchanged.
			if (NativeExtensions.ApplicationUsesLegacyUI && result is UIStatusBarStyle) {
				if ((UIStatusBarStyle)result == UIStatusBarStyle.LightContent)
					result = UIStatusBarStyle.BlackOpaque;
				else if ((UIStatusBarStyle)result == UIStatusBarStyle.BlackOpaque)
					result = UIStatusBarStyle.LightContent;
			}
			return result;
		}

		/// <summary>
		/// Extension on string that goes through XmlToEnum above, so generic callers get the same
		/// status-bar swap.
		/// </summary>
		public static T XmlToEnum<T> (this string value)
		{
			return (T)XmlToEnum (typeof(T), value);
		}

		public static string EnumToXml (Enum value)
		{
			return XmlEnumMapper.EnumToXml (value);
		}

		/// <summary>
		/// Never returns null for a known or unknown style. Unknown names are logged and replaced
		/// by the preferred body font. A null argument throws at the Replace call.
		/// </summary>
		public static UIFont FromXmlFontStyle (string xmlFontStyle)
		{
			// Removes the prefix wherever it occurs, e.g. "UICTFontTextStyleHeadline" becomes
			// "Headline"; a bare "Headline" passes through unchanged and also matches.
			string normalized = xmlFontStyle.Replace ("UICTFontTextStyle", "");
			UIFont result = null;
			if (!UIFontStyleMap.TryGetValue (normalized, out result)) {
				LoggingService.LogError ("Font property 'style' has unsupported value of '{0}'. Ignoring this.", xmlFontStyle);
				result = UIFont.PreferredBody;
			}
			return result;
		}
	}
}
