/*
 * Turns a parsed WatchKit interface model into the nested NSDictionary description that
 * SPViewHierarchy.FromPlist builds native views from, then links the native objects it returns
 * back onto the model proxies. Parse runs the base parse first, builds and matches native objects,
 * and only then applies variations and renders. Plist building is recursive:
 * RecursivePopulatePlist runs the PopulatePlist overloads picked for a model's runtime type, and
 * container overloads call GenerateChildPlist for each installed subview. A WKParseContext carries
 * the item dictionary being filled and the NativeViewMap that MatchNativeObjects later reads.
 */
using System;
using System.IO;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using Xamarin.Designer.MobileDevice;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Globalization;
using MonoTouch.ObjCRuntime;
using Color = System.Drawing.Color;
using MonoTouch.CoreGraphics;

namespace MonoTouch.Design
{
	public class WatchKitParser : ServerParser
	{
		/// <summary>
		/// Keyed by the model's runtime type, so the reflection lookup of PopulatePlist overloads
		/// happens once per type; the lock in RecursivePopulatePlist guards it against concurrent
		/// parses.
		/// </summary>
		static Dictionary<Type, List<MethodInfo>> CachedPlistPopulaters = new Dictionary<Type, List<MethodInfo>>();

		public WatchKitParser()
		{
		}
		
		public override object Parse (ParseContext context)
		{
			var sw = Stopwatch.StartNew();
			var res = base.Parse(context);
			// Native objects must exist before variations are applied and the result is rendered,
			// because the proxies' ProxiedObject values are set here.
			InstantiateAndMatchNativeObjects (context);
			UIKitParser.ApplyVariations (context.ModelObject);
			UIKitParser.Render (context);
			sw.Stop();
			LoggingService.LogInfo ("Server parse took {0}ms", sw.ElapsedMilliseconds);
			
			return res;
		}
		

		void InstantiateAndMatchNativeObjects (ParseContext context)
		{
			// Tries the model kinds in turn and handles the first one that matches; any other
			// model object is left without native objects.
			var sb = context.ModelObject as Storyboard;
			
			if (sb != null) {
				InstantiateAndMatchNativeObjects (sb, context);
				return;
			}
			
			var scene = context.ModelObject as Scene;
			if (scene != null) {
				InstantiateAndMatchNativeObjects (scene, context);
				return;
			}

			var iface = context.ModelObject as ProxiedWKInterfaceController;
			if (iface != null) {
				InstantiateAndMatchNativeObjects (iface, context);
				return;
			}

			var interfaceView = context.ModelObject as ProxiedWKInterfaceView;
			if (interfaceView != null) {
				InstantiateAndMatchNativeObjects (interfaceView, context);
				return;
			}
		}
		
		void InstantiateAndMatchNativeObjects (Storyboard storyboard, ParseContext context)
		{
			foreach (var scene in storyboard.Scenes) {
				InstantiateAndMatchNativeObjects (scene, context);
			}
		}
		
		void InstantiateAndMatchNativeObjects (Scene scene, ParseContext context)
		{
			// A scene without a controller is skipped; a controller that is not a
			// ProxiedWKInterfaceController makes the cast throw.
			if (scene.ViewController != null)
				InstantiateAndMatchNativeObjects ((ProxiedWKInterfaceController)scene.ViewController, context);
		}

		void InstantiateAndMatchNativeObjects (ProxiedWKInterfaceView model, ParseContext context)
		{
			// A standalone interface view has no controller type of its own, so the hierarchy is
			// built with the default WKControllerType.
			var wkContext = WKParseContext.Create (context, model, null);
			var rootPlist = GenerateRootPlist (wkContext, model);

			var nsResult = SPViewHierarchy.FromPlist(rootPlist, default (WKControllerType));

			MatchNativeObjects (wkContext, nsResult);

			var vc = nsResult ["ROOT_CONTROLLER"] as UIViewController;

			// Forces layout right away so the returned views have their frames before rendering.
			if (vc != null)
				vc.View.LayoutIfNeeded ();
		}
		
		void InstantiateAndMatchNativeObjects (ProxiedWKInterfaceController model, ParseContext context)
		{
			var wkContext = WKParseContext.Create (context, model, null);

			var rootPlist = GenerateRootPlist (wkContext, model);

			var nsResult = SPViewHierarchy.FromPlist (rootPlist, model.ControllerType);
			
			MatchNativeObjects (wkContext, nsResult);
			
			// The controller proxy takes the native root controller, and the other proxies are
			// matched individually above.
			model.ProxiedObject = nsResult ["ROOT_CONTROLLER"];

			var view = nsResult ["ROOT_VIEW"] as UIScrollView;
			if (view != null) {
				// The scroll view is made opaque black.
				view.Opaque = true;
				view.BackgroundColor = UIColor.Black;
				model.NativeScrollView = view;

				var statusBarView = nsResult["STATUS_BAR"] as UIView;
				if (statusBarView != null) {
					var rect = statusBarView.Frame;
					var inset = view.ContentInset;
					// The status bar is shown inside the scroll view's top inset. For a bar at Y 0
					// with height 20, the inset top grows by 20 and the frame moves to Y -20, so
					// the bar sits just above content that now starts 20 points down.
					inset.Top += rect.Height;
					view.ContentInset = inset;

					rect.Y -= rect.Height;
					statusBarView.Frame = rect;

					view.AddSubview (statusBarView);
				}
			}
		}

		public static NSDictionary GenerateRootPlist (WKParseContext context, ProxiedUiKitObject model)
		{
			// Fills context.ItemPlist for the model and, through the container overloads, for its
			// whole subtree.
			RecursivePopulatePlist (model, context);

			NSDictionary itemsPlist;

			if (model is ProxiedWKInterfaceController) {
				// A controller's own dictionary already holds "items" and "showBackButton". Any
				// other root is wrapped as the single item of a synthetic controller with no back
				// button.
				itemsPlist = context.ItemPlist;
			} else {
				itemsPlist = NSDictionary.FromObjectsAndKeys (new NSObject[] {
					NSArray.FromNSObjects(context.ItemPlist),
					NSNumber.FromBoolean(false)
				},  new NSObject[] { new NSString ("items"),
					new NSString ("showBackButton") });
			}

			var ctrlKey = new NSString ("controller");
			// Builds a dictionary of the form { controllers: { controller: itemsPlist }, root:
			// "controller" }, so the root key names the only controller entry.
			var plist = new NSMutableDictionary (NSDictionary.FromObjectsAndKeys (new NSObject[] { 
				NSDictionary.FromObjectAndKey (itemsPlist, ctrlKey),
				ctrlKey
			}, new NSObject[] { new NSString ("controllers"), new NSString ("root") }));

			if (model is ProxiedWKUserNotificationInterfaceController) {
				// The sash color, title color and blur flag are read from the notificationCategory
				// element, and each key is set only when its value is present. Blur is enabled
				// only by the literal "YES".
				var sashColor = model.Element.SafeElementByKey ("notificationCategory").SafeElementByKey ("sashColor");
				if (sashColor != null)
					plist ["color"] = TypeParser.ParseColor (sashColor);
				
				var titleColor = model.Element.SafeElementByKey ("notificationCategory").SafeElementByKey ("titleColor");
				if (titleColor != null)
					plist ["titleColor"] = TypeParser.ParseColor (titleColor);
				
				var wantsSashBlur = model.Element.SafeElementByKey ("notificationCategory").SafeAttributeOrDefault ("wantsSashBlur", null);
				if (wantsSashBlur == "YES") {
					plist ["SPNotificationWantsSashBlur"] = NSNumber.FromBoolean (true);
				}

				plist ["appName"] = new NSString("Watch App");
			}

			return plist;
		}

		public static NSDictionary GenerateChildPlist (WKParseContext parentContext, ProxiedUiKitObject child)
		{
			// Each child gets its own context and therefore its own ItemPlist, which is returned
			// for the parent to embed.
			var context = WKParseContext.Create (parentContext, child, null);
			RecursivePopulatePlist (child, context);
			return context.ItemPlist;
		}

		static void RecursivePopulatePlist (ProxiedUiKitObject child, WKParseContext context)
		{
			List<MethodInfo> methods;
			var args = new object[] { child, context };
			lock (CachedPlistPopulaters) {
				// On a cache miss, GetMethods is given the runtime types of both arguments and the
				// PopulatePlist call shape, and its result is stored for this model type.
				if (!CachedPlistPopulaters.TryGetValue (child.GetType (), out methods)) {
					methods = 
						args.Select (s => s.GetType ())
						    .ToArray ()
							.GetMethods (
							() => PopulatePlist (child, context),
							InvokeMode.All
							);
					CachedPlistPopulaters [child.GetType ()] = methods;
				}
			}

			// Each selected overload is invoked statically with the same model and context, and
			// all of them write into the one ItemPlist.
			for (var i = 0; i < methods.Count; i++) {
				methods [i].Invoke (null, args);
			}
		}

		static void MatchNativeObjects (WKParseContext context, NSDictionary resultDictionary)
		{
			foreach (var item in resultDictionary) {
				// Only keys that box an object pointer are considered. That object's handle is
				// looked up in NativeViewMap, where populaters such as the picker, activity ring
				// and table row register their item dictionaries.
				var valueBoxed = item.Key as NSValue;
				if (valueBoxed == null)
					continue;

				var nativeObject = valueBoxed.NonretainedObjectValue;
				if (nativeObject == null)
					continue;
				
				ProxiedUiKitObject proxy;
				if (context.NativeViewMap.TryGetValue (nativeObject.Handle, out proxy)) {
					// The dictionary value is the native object built for that entry.
					proxy.ProxiedObject = item.Value;

					// HACK
					var row = proxy.Parent as ProxiedWKInterfaceTableRow;
					if (row != null) {
						// For a view inside a table row, the row proxy is set to the enclosing
						// view whose class name is "PUICTableViewCell", which replaces the group
						// view it might otherwise hold.
						row.ProxiedObject = ((UIView)proxy.ProxiedObject).FindSuperview("PUICTableViewCell");
					}
				}
			}
		}

		static void PopulatePlist (ProxiedUiKitObject model, WKParseContext context)
		{
			// Raw attributes are copied first, so the property handlers below overwrite any copied
			// value that needs conversion, such as "title".
			CopyAttributesToNSDictionary (context.ItemPlist, model.Element);

			model.IfHasProperty ("backgroundColor", (XElement elem) => {
				var color = TypeParser.ParseColor(elem);
				context.ItemPlist ["color"] = color;
			});

			// Both backgroundColor and textColor write to "color". When both are present,
			// textColor wins because it runs second.
			model.IfHasProperty ("textColor", (XElement elem) => {
				var color = TypeParser.ParseColor(elem);
				context.ItemPlist ["color"] = color;
			});

			model.IfHasProperty ("title", (XAttribute attr) => {
				context.ItemPlist ["title"] = new NSString (attr.Value);
			});

			model.IfHasProperty ("titleColor", (XElement elem) => {
				var color = TypeParser.ParseColor (elem);
				context.ItemPlist ["titleColor"] = color;
			});

			model.IfHasProperty ("margins", (XElement elem) => {
				var margins = new NSMutableDictionary ();
				CopyAttributesToNSDictionary (margins, elem);
				context.ItemPlist ["margins"] = margins;
			});

			// An image name that GetImage cannot resolve leaves "image" unset.
			model.IfHasProperty ("backgroundImage", (XAttribute attr) => {
				var image = context.GetImage (attr.Value);
				if (image != null)
					context.ItemPlist ["image"] = image;
			});

			model.IfHasProperty ("font", (XElement elem) => {
				var rawStyle = elem.AttributeOrDefault ("style", null);

				// Subhead is spelled out as "subheadline". Any other text style drops the
				// "UICTFontTextStyle" prefix and is lowercased, so "UICTFontTextStyleBody" becomes
				// "body".
				if (rawStyle == "UICTFontTextStyleSubhead") {
					context.ItemPlist ["fontSize"] = new NSString("subheadline");
				} else if (rawStyle != null) {
					context.ItemPlist ["fontSize"] = (NSString)rawStyle.Substring("UICTFontTextStyle".Length).ToLowerInvariant();
				} else {
					// Without a text style, the point size defaults to 16 when the pointSize
					// attribute is missing.
					var fontSize = elem.AttributeOrDefault<float>("pointSize", 16.0f);
					context.ItemPlist ["fontSize"] = NSNumber.FromFloat(fontSize);

					var fontWeightString = elem.AttributeOrDefault("weight", null);

					// A regular or unknown weight stays 0 and adds no "fontWeight" key.
					var fontWeight = 0;
					switch (fontWeightString) {
					case "black": fontWeight = 50; break;
					case "heavy": fontWeight = 40; break;
					case "semibold": fontWeight = 20; break;
					case "medium": fontWeight = 10; break;
					case "light": fontWeight = -10; break;
					case "thin": fontWeight = -20; break;
					case "ultraLight": fontWeight = -30; break;
					}
					if (fontWeight != 0)
						context.ItemPlist ["fontWeight"] = NSNumber.FromInt32(fontWeight);

					var rawFontType = elem.AttributeOrDefault("type");
					switch (rawFontType) {
					case "system":
						break;
					case "italicSystem":
						context.ItemPlist ["font"] = new NSString(".systemItalic");
						break;
					case "boldSystem":
						// boldSystem overrides any weight set above with 30. For example, weight
						// "light" with type boldSystem ends as 30, not -10.
						context.ItemPlist ["fontWeight"] = NSNumber.FromInt32(30);
						break;
					}
				}
			});
		}

		// Pretty much the same as PopulatePlist on WKInterfaceGroup
		static void PopulatePlist (ProxiedWKInterfaceController model, WKParseContext context)
		{
			// Unlike a group, a controller always gets an "items" array, even an empty one, and
			// always has the back button turned off.
			var dict = context.ItemPlist;
			var items = new NSMutableArray ();
			dict["showBackButton"] = NSNumber.FromBoolean(false);
			dict["items"] = items;

			model.IfHasProperty ("contentMode", (XAttribute attr) => {
				var enumValue = XmlEnumMapper.XmlToEnum<UIViewContentMode> (attr.Value);
				dict["contentMode"] = NSNumber.FromInt32((int)enumValue);
			});
			
			// Subviews are added in InstalledSubviews order, and each one becomes a separate child
			// dictionary.
			foreach (var subview in model.InstalledSubviews) {
				var childPlist = GenerateChildPlist (context, subview);
				items.Add (childPlist);
			}
		}

		static void PopulatePlist (ProxiedWKInterfaceButton model, WKParseContext context)
		{
			var plist = context.ItemPlist;
			if (model.Group != null) {
				// The button's group is described in full as a child item under "content".
				var childPlist = GenerateChildPlist (context, model.Group);
				plist ["content"] = childPlist;
			}
		}

		static void PopulatePlist (ProxiedWKInterfaceDate model, WKParseContext context)
		{
			var plist = context.ItemPlist;

			var formatAttr = model.Element.Attribute ("format");
			// An explicit format string takes precedence, and dateStyle and timeStyle are then
			// ignored.
			if (formatAttr != null) {
				plist ["format"] = (NSString)formatAttr.Value;
			} else {

				var dateStyleElement = model.Element.ElementByKey ("dateStyle");
				if (dateStyleElement != null) {
					var nsDateFormatterStyle = ToNSDateFormatterStyle (dateStyleElement);
					// A style of None adds no key, so an element whose flags are all off leaves
					// the date or time unset.
					if (nsDateFormatterStyle != NSDateFormatterStyle.None)
						plist ["date"] = (NSNumber)(int)nsDateFormatterStyle;
				}

				var timeStyleElement = model.Element.ElementByKey ("timeStyle");
				if (timeStyleElement != null) {
					var timeFormatterStyle = ToNSDateFormatterStyle (timeStyleElement);
					if (timeFormatterStyle != NSDateFormatterStyle.None)
						plist ["time"] = (NSNumber)(int)timeFormatterStyle;
				}
			}

			// These two keys are set on every date item, whichever branch ran.
			plist ["type"] = (NSString)"date";
			plist ["fontScale"] = (NSNumber)1;
		}

		static void PopulatePlist (ProxiedWKInterfaceTimer model, WKParseContext context)
		{
			var plist = context.ItemPlist;
			// previewedSeconds defaults to 3599. A value that is not an integer makes int.Parse
			// throw.
			plist ["forcedTimeInterval"] = (NSNumber)int.Parse(model.Element.AttributeOrDefault("previewedSeconds", "3599"));

			model.IfHasProperty ("format", (XAttribute attr) => {
				NSNumber formatNumber = null;
				switch (attr.Value) {
					case "abbreviated": formatNumber = NSNumber.FromInt32(1); break;
					case "short": formatNumber = NSNumber.FromInt32(2); break;
					case "full": formatNumber = NSNumber.FromInt32(3); break;
					case "spellOut": formatNumber = NSNumber.FromInt32(4); break;

					// An unknown format is logged and adds no key, so the timer uses its default
					// format.
					default: LoggingService.LogError("Could not parse 'format' on WKInterfaceTimer. Unexpected value '" + attr.Value + "'"); break;
				}

				if (formatNumber != null)
					context.ItemPlist[attr.Name.LocalName] = formatNumber;
			});

			var unitsElement = model.Element.ElementByKey ("units");
			if (unitsElement != null) {
				// Each unit marked "YES" ORs in its flag. For example, hour, minute and second
				// give 0x20 | 0x40 | 0x80 = 0xE0, which is 224.
				var units = 0;
				if (unitsElement.AttributeOrDefault("year") == "YES")
					units |= 0x04;
				if (unitsElement.AttributeOrDefault("month") == "YES")
					units |= 0x08;
				if (unitsElement.AttributeOrDefault("day") == "YES")
					units |= 0x10;
				if (unitsElement.AttributeOrDefault("hour") == "YES")
					units |= 0x20;
				if (unitsElement.AttributeOrDefault("minute") == "YES")
					units |= 0x40;
				if (unitsElement.AttributeOrDefault("second") == "YES")
					units |= 0x80;
				if (unitsElement.AttributeOrDefault("weekOfMonth") == "YES")
					units |= 0x1000;

				plist ["units"] = (NSNumber)units;
			}
		}

		static NSDateFormatterStyle ToNSDateFormatterStyle(XElement element)
		{
			if (element == null)
				return NSDateFormatterStyle.None;
			// The checks run in the order full, long, medium, short, so the first flag that is set
			// wins if several are.
			if (element.AttributeOrDefault ("full", false))
				return NSDateFormatterStyle.Full;
			if (element.AttributeOrDefault ("long", false))
				return NSDateFormatterStyle.Long;
			if (element.AttributeOrDefault ("medium", false))
				return NSDateFormatterStyle.Medium;
			if (element.AttributeOrDefault ("short", false))
				return NSDateFormatterStyle.Short;
			return NSDateFormatterStyle.None;
		}

		static void PopulatePlist (ProxiedWKInterfaceLabel model, WKParseContext context)
		{
			model.IfHasProperty ("text", (XAttribute attr) => {
				context.ItemPlist["text"] = (NSString)attr.Value;
			});
		}

		static void PopulatePlist (ProxiedWKGlanceController model, WKParseContext context)
		{
			var plist = context.ItemPlist;
			var group = new NSString ("group");

			plist.Replace ("topTemplateType", "upperTemplate", group);
			plist.Replace("bottomTemplateType", "lowerTemplate", group);
		}

		static void PopulatePlist (ProxiedWKInterfacePicker model, WKParseContext context)
		{
			context.ItemPlist ["type"] = new NSString ("image");
			// Registering the item dictionary's handle lets MatchNativeObjects attach the native
			// object found for it to this picker.
			context.NativeViewMap [context.ItemPlist.Handle] = model;
		}
		
		static void PopulatePlist (ProxiedWKInterfaceActivityRing model, WKParseContext context)
		{
			context.ItemPlist ["type"] = new NSString ("activity");
			// The same registration as the picker, so the activity ring receives its native
			// object.
			context.NativeViewMap [context.ItemPlist.Handle] = model;
		}
		
		static void PopulatePlist (ProxiedWKInterfaceImage model, WKParseContext context)
		{
			var dict = context.ItemPlist;
			dict ["type"] = (NSString)"image";

			model.IfHasProperty ("contentMode", (XAttribute attr) => {
				var enumValue = XmlEnumMapper.XmlToEnum<UIViewContentMode> (attr.Value);
				dict["contentMode"] = NSNumber.FromInt32((int)enumValue);
			});

			model.IfHasProperty ("tintColor", (XElement elem) => {
				dict["tintColor"] = TypeParser.ParseColor(elem);
			});

			model.IfHasProperty ("image", (XAttribute obj) => {
				dict["image"] = (NSString)obj.Value;
				// The image name is stored first and then handed to TryConvertImage with GetImage
				// as the resolver.
				dict.TryConvertImage("image", context.GetImage);
			});

			dict.TrySetValue("duration", (NSNumber)0);

			// If no UIImage is present under "image" after conversion, TrySetValue is used to give
			// the item an 80 by 40 size.
			var image = dict["image"] as UIImage;
			if (image == null) {
				dict.TrySetValue("width", (NSNumber)80);
				dict.TrySetValue("height", (NSNumber)40);
			}
		}

		static void PopulatePlist (ProxiedWKInterfaceSeparator model, WKParseContext context)
		{
			var dict = context.ItemPlist;
			model.IfHasProperty ("color", (XElement elem) => {
				dict["color"] = TypeParser.ParseColor(elem);
			});
		}

		static void PopulatePlist (ProxiedWKInterfaceSlider model, WKParseContext context)
		{
			var dict = context.ItemPlist;

			foreach (var imageKey in new[] { "maximumImage", "minimumImage" }) {
				// Each callback writes under its own key, because the foreach variable is captured
				// once per iteration.
				model.IfHasProperty (imageKey, (XAttribute obj) => {
					dict[imageKey] = (NSString)obj.Value;
					dict.TryConvertImage(imageKey, context.GetImage);
				});
			}

			model.IfHasProperty ("color", (XElement elem) => {
				dict["color"] = TypeParser.ParseColor(elem);
			});
		}

		static void PopulatePlist (ProxiedWKInterfaceSwitch model, WKParseContext context)
		{
			var dict = context.ItemPlist;

			model.IfHasProperty ("tintColor", (XElement elem) => {
				// The switch's tintColor is stored under "color", not "tintColor".
				dict["color"] = TypeParser.ParseColor(elem);
			});
		}

		static void PopulatePlist (ProxiedWKInterfaceView model, WKParseContext context)
		{
			var plist = context.ItemPlist;
			// The item type is the XML element's local name.
			plist["type"] = new NSString(model.Element.Name.LocalName);
		}

		static void PopulatePlist (ProxiedWKInterfaceTable model, WKParseContext context)
		{
			var rows = new NSMutableDictionary();

			// Rows are keyed "a", "aa", "aaa" and so on, one more "a" per row, so three rows give
			// a, aa and aaa.
			var nextPrefix = "a";
			foreach (var subview in model.InstalledSubviews) {
				var childPlist = GenerateChildPlist (context, subview);
				rows[nextPrefix] = childPlist;
				nextPrefix += "a";
			}

			// A table with no installed rows gets no "rows" key.
			if (rows.Count > 0)
				context.ItemPlist ["rows"] = rows;
		}

		static void PopulatePlist (ProxiedWKInterfaceTableRow model, WKParseContext context)
		{
			// The group is populated into the row's own context rather than as a child, so the
			// row's dictionary is the group's description. The "type" key then overrides whatever
			// the group's populaters set.
			RecursivePopulatePlist (model.Group, context);

			context.ItemPlist ["type"] = new NSString ("group");
			// The group proxy is registered, so the native group view goes to the group, and
			// MatchNativeObjects then gives the row the surrounding cell.
			context.NativeViewMap [context.ItemPlist.Handle] = model.Group;
		}

		static void PopulatePlist (ProxiedWKInterfaceGroup model, WKParseContext context)
		{
			var dict = context.ItemPlist;
			var items = new NSMutableArray ();
			
			foreach (var subview in model.InstalledSubviews) {
				var childPlist = GenerateChildPlist (context, subview);
				items.Add (childPlist);
			}

			// An empty group gets no "items" array, and TrySetValue is used to give it a 1 by 40
			// size instead.
			if (items.Count > 0)
				dict ["items"] = items;
			else {
				dict.TrySetValue ("width", (NSNumber)1);
				dict.TrySetValue ("height", (NSNumber)40);
			}
		}

		static void CopyAttributesToNSDictionary (NSMutableDictionary dict, XElement elem)
		{
			foreach (var attr in elem.Attributes ()) {
				var attrName = attr.Name.LocalName;
				// "id" and "key" are left out of the dictionary.
				if (attrName == "id" || attrName == "key")
					continue;
				
				NSObject nsvalue = null;
				// Only the exact strings "YES" and "NO" become booleans.
				if ("YES".Equals (attr.Value))
					nsvalue = NSNumber.FromBoolean (true);
				else if ("NO".Equals (attr.Value))
					nsvalue = NSNumber.FromBoolean (false);
				else {
					int intValue;
					double doubleValue;
					// Integers are tried before doubles, using the invariant culture with
					// NumberStyles.Any. "12" and "12.0" both become the integer 12, while "0.5"
					// fails here and goes to the double conversion. Anything that converts neither
					// way is kept as a string.
					if (int.TryParse(attr.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out intValue))
						nsvalue = NSNumber.FromInt32(intValue);
					else if(attr.Value.ToDesignerDoubleIfPossible(out doubleValue))
						nsvalue = NSNumber.FromDouble(doubleValue);
					else
						nsvalue = (NSString)attr.Value;
				}

				dict [attrName] = nsvalue;
			}
		}
	}
}
