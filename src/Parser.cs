using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using MonoTouch.UIKit;
using Xamarin.Designer;
using Xamarin.Designer.MobileDevice;

namespace MonoTouch.Design
{
	/// <summary>
	/// Parses a document's elements into the model and, in the parsers that build them, native
	/// objects. The plain parser builds the model alone and skips what it does not know; each
	/// model keeps the very element it came from.
	/// </summary>
	public class Parser
	{
		static readonly Dictionary<string, Type> CommonModelTypes = new Dictionary<string, Type> {
			{ "scene", typeof (Scene) },
			{ "placeholder", typeof (ProxiedUiKitObject) },
			{ "exit", typeof (ProxiedUiKitObject) },
			{ "customObject", typeof (ProxiedUiKitObject) },
			{ "layoutGuides", typeof (LayoutGuides) },
			{ "viewControllerLayoutGuide", typeof (LayoutGuide) },
			{ "constraint", typeof (Constraint) },
		};

		static readonly Dictionary<string, Type> IosModelTypes = CreateModelTypes (new Dictionary<string, Type> {
			{ "viewController", typeof (ProxiedViewController) },
			{ "tableViewController", typeof (ProxiedViewController) },
			{ "collectionViewController", typeof (ProxiedViewController) },
			{ "glkViewController", typeof (ProxiedViewController) },
			{ "avPlayerViewController", typeof (ProxiedViewController) },
			{ "splitViewController", typeof (ProxiedViewController) },
			{ "viewControllerPlaceholder", typeof (ProxiedViewController) },
			{ "navigationController", typeof (ProxiedNavigationController) },
			{ "tabBarController", typeof (ProxiedTabBarController) },
			{ "pageViewController", typeof (ProxiedPageViewController) },
			{ "view", typeof (ProxiedView) },
			{ "containerView", typeof (ProxiedView) },
			{ "tableViewCellContentView", typeof (ProxiedView) },
			{ "label", typeof (ProxiedView) },
			{ "imageView", typeof (ProxiedView) },
			{ "scrollView", typeof (ProxiedView) },
			{ "textField", typeof (ProxiedView) },
			{ "slider", typeof (ProxiedView) },
			{ "switch", typeof (ProxiedView) },
			{ "progressView", typeof (ProxiedView) },
			{ "pageControl", typeof (ProxiedView) },
			{ "stepper", typeof (ProxiedView) },
			{ "pickerView", typeof (ProxiedView) },
			{ "mapView", typeof (ProxiedView) },
			{ "webView", typeof (ProxiedView) },
			{ "adBannerView", typeof (ProxiedView) },
			{ "glkView", typeof (ProxiedView) },
			{ "sceneKitView", typeof (ProxiedView) },
			{ "visualEffectView", typeof (ProxiedView) },
			{ "control", typeof (ProxiedView) },
			{ "window", typeof (ProxiedView) },
			{ "stackView", typeof (ProxiedStackView) },
			{ "button", typeof (ProxiedButton) },
			{ "activityIndicatorView", typeof (ProxiedActivityIndicatorView) },
			{ "datePicker", typeof (ProxiedDatePicker) },
			{ "searchBar", typeof (ProxiedSearchBar) },
			{ "textView", typeof (ProxiedTextView) },
			{ "segmentedControl", typeof (ProxiedSegmentedControl) },
			{ "segment", typeof (Segment) },
			{ "tableView", typeof (ProxiedTableView) },
			{ "tableViewSection", typeof (ProxiedTableViewSection) },
			{ "tableViewCell", typeof (ProxiedTableViewCell) },
			{ "collectionView", typeof (ProxiedCollectionView) },
			{ "collectionViewCell", typeof (ProxiedCollectionViewCell) },
			{ "collectionReusableView", typeof (ProxiedCollectionReusableView) },
			{ "navigationBar", typeof (ProxiedNavigationBar) },
			{ "toolbar", typeof (ProxiedToolbar) },
			{ "tabBar", typeof (ProxiedTabBar) },
			{ "navigationItem", typeof (ProxiedNavigationItem) },
			{ "barButtonItem", typeof (ProxiedBarButtonItem) },
			{ "tabBarItem", typeof (ProxiedBarItem) },
			{ "tapGestureRecognizer", typeof (ProxiedTapGestureRecognizer) },
			// Xcode writes a long-press recognizer as pongPressGestureRecognizer.
			{ "pongPressGestureRecognizer", typeof (ProxiedLongPressGestureRecognizer) },
		});

		// Watch items with no model type of their own are plain ProxiedWKInterfaceViews.
		static readonly Dictionary<string, Type> WatchModelTypes = CreateModelTypes (new Dictionary<string, Type> {
			{ "controller", typeof (ProxiedWKInterfaceController) },
			{ "controllerPlaceholder", typeof (ProxiedWKInterfaceController) },
			{ "glanceController", typeof (ProxiedWKGlanceController) },
			{ "notificationController", typeof (ProxiedWKUserNotificationInterfaceController) },
			{ "label", typeof (ProxiedWKInterfaceLabel) },
			{ "button", typeof (ProxiedWKInterfaceButton) },
			{ "group", typeof (ProxiedWKInterfaceGroup) },
			{ "imageView", typeof (ProxiedWKInterfaceImage) },
			{ "table", typeof (ProxiedWKInterfaceTable) },
			{ "tableRow", typeof (ProxiedWKInterfaceTableRow) },
			{ "separator", typeof (ProxiedWKInterfaceSeparator) },
			{ "slider", typeof (ProxiedWKInterfaceSlider) },
			{ "switch", typeof (ProxiedWKInterfaceSwitch) },
			{ "date", typeof (ProxiedWKInterfaceDate) },
			{ "timer", typeof (ProxiedWKInterfaceTimer) },
			{ "picker", typeof (ProxiedWKInterfacePicker) },
			{ "activityRing", typeof (ProxiedWKInterfaceActivityRing) },
		});

		static readonly Dictionary<string, Type> GeometryTypes = new Dictionary<string, Type> {
			{ "rect", typeof (RectangleF) },
			{ "size", typeof (SizeF) },
			{ "point", typeof (PointF) },
			{ "real", typeof (float) },
		};

		// Attributes that describe the document rather than the object.
		static readonly HashSet<string> DocumentAttributes = new HashSet<string> {
			"id", "key", "customClass", "customModule", "customModuleProvider", "sceneMemberID", "userLabel",
			"misplaced", "ambiguous", "placeholderIdentifier", "fixedFrame", "colorLabel", "tableViewCell",
		};

		static readonly Dictionary<Tuple<Type, Type, Type>, MethodInfo[]> ParseElementMethods = new Dictionary<Tuple<Type, Type, Type>, MethodInfo[]> ();

		public Parser ()
		{
		}

		static Dictionary<string, Type> CreateModelTypes (Dictionary<string, Type> types)
		{
			foreach (var common in CommonModelTypes)
				types.Add (common.Key, common.Value);
			return types;
		}

		/// <summary>
		/// A model-only parse of one element (a document, a scene or an object): no native object
		/// is made, and each model keeps the element instance it came from.
		/// </summary>
		public ModelObject Parse (XElement element, DeviceFamily targetRuntime)
		{
			var context = ParseContext.CreateModelContext (element, targetRuntime, this);
			Parse (context);
			return context.ModelObject;
		}

		/// <summary>
		/// Parses the context's element and returns its native object; the model made for it is
		/// left in context.ModelObject.
		/// </summary>
		public virtual object Parse (ParseContext context)
		{
			context.Parser = this;
			return ParseCore (context);
		}

		/// <summary>
		/// The value of an attribute or value element (colours, fonts, geometry…), else the native
		/// object parsed from an object element (its model goes to context.ModelObject).
		/// </summary>
		public object ParseCore (ParseContext context)
		{
			if (context.AsXElement == null)
				return context.XObject.GetValue ();

			object result;
			if (ParseFromXml (context, out result))
				return result;
			return ParseCore (context, null, null);
		}

		internal static IosDocument CreateDocument (XElement document)
		{
			var type = (string) document.Attribute ("type") ?? "";
			IosDocument model = type.Contains ("Storyboard") ? (IosDocument) new Storyboard () : new Xib ();
			model.Element = document;
			return model;
		}

		/// <summary>
		/// Parses an element onto a native object that already exists (null: one is made); the
		/// model made for it, with the given error, is left in context.ModelObject.
		/// </summary>
		public object ParseCore (ParseContext context, object result, ProxiedException error)
		{
			var element = context.AsXElement;
			if (result == null) {
				try {
					result = InstantiateNativeObject (context, out error);
					if (result != null)
						result = WrapViewForRendering (result);
				} catch (Exception ex) {
					error = ex as ProxiedException ?? new ProxiedException (ex);
					result = null;
				}
			}

			// A model class the document names as an object type (a table section) is its own model.
			var model = result as ModelObject ?? CreateModel (context, result);
			model.Element = element;
			if (model != context.Storyboard)
				model.Parent = context.ParentModel;
			context.ModelObject = model;

			var proxied = model as ProxiedUiKitObject;
			if (proxied != null && result != model)
				proxied.ProxiedObject = result;
			var id = element.GetId ();
			if (result != null && !string.IsNullOrEmpty (id))
				context.Cache [id] = result;
			if (error != null)
				model.SetError (error);

			if (result == null && !IsKnownElement (context)) {
				try {
					ParseUnknownElement (context);
				} catch (Exception ex) {
					LoggingService.LogError (ex.Message);
					model.SetError (ex);
				}
			}

			if (!ShouldSkip (result, context))
				ParseElementsAndAttributes (context, result);
			return result;
		}

		static bool IsKnownElement (ParseContext context)
		{
			var name = context.LocalName;
			return name == "document" || context.IsWatchKitStoryboard || IosModelTypes.ContainsKey (name);
		}

		/// <summary>
		/// The model for an object element: the document model for the document element, else the
		/// type the element name maps to, else the nearest general one for the native object.
		/// </summary>
		static ModelObject CreateModel (ParseContext context, object result)
		{
			var element = context.AsXElement;
			var name = element.Name.LocalName;
			if (name == "document") {
				var document = context.Storyboard;
				return document != null && document.Element == element ? document : CreateDocument (element);
			}

			Type type;
			var watch = context.IsWatchKitStoryboard;
			if (!(watch ? WatchModelTypes : IosModelTypes).TryGetValue (name, out type)) {
				if (watch)
					type = typeof (ProxiedWKInterfaceView);
				else if (result is UIView || (result == null && element.Parent != null && element.Parent.Name.LocalName == "subviews"))
					type = typeof (ProxiedView);
				else if (result is UIViewController)
					type = typeof (ProxiedViewController);
				else
					type = typeof (ProxiedUiKitObject);
			}
			return (ModelObject) Activator.CreateInstance (type);
		}

		/// <summary>
		/// Offers each attribute, then each child element, to the ParseElement overloads for the
		/// model and then for the native object, and failing those to the native object's property
		/// of that name. An object with no native object keeps what no overload takes in its
		/// element. A member that fails puts its error on the model and the parse goes on.
		/// </summary>
		protected virtual void ParseElementsAndAttributes (ParseContext context, object result)
		{
			var element = context.AsXElement;
			var model = context.ModelObject;
			foreach (var attribute in element.Attributes ().ToArray ())
				ParseMember (MemberContext (context, attribute), model, result);
			foreach (var child in element.Elements ().OrderBy (VariationRank).ToArray ())
				ParseMember (MemberContext (context, child), model, result);
		}

		/// <summary>
		/// Variations come after the other children, the least specific first, so the most specific
		/// one that applies has the last word.
		/// </summary>
		static int VariationRank (XElement child)
		{
			SizeClass sizeClass;
			if (child.Name.LocalName != "variation" || !SizeClassExtensions.TryParseVariationKey ((string) child.Attribute ("key"), out sizeClass))
				return 0;
			return 1 + sizeClass.Specificity ();
		}

		/// <summary>
		/// A member's context has the owner's model, and the owner's owner as parent model.
		/// </summary>
		static ParseContext MemberContext (ParseContext owner, XObject member)
		{
			return new ParseContext (owner, member, owner.ParentModel);
		}

		/// <summary>
		/// What no overload takes goes to the native object's property; a value that does not fit
		/// it is logged, as a property the object lacks is.
		/// </summary>
		void ParseMember (ParseContext context, ModelObject model, object result)
		{
			var isAttribute = context.AsXAttribute != null;
			PropertyInfo property;
			try {
				if (isAttribute && DocumentAttributes.Contains (context.LocalName))
					return;
				if (!isAttribute && context.LocalName == "variation") {
					ParseVariation (context, model, result);
					return;
				}
				if (InvokeParseElement (context, model, result) || result == null)
					return;

				property = XmlPropertyToClrProperty (result, context.ElementKey ?? context.LocalName);
				if (property == null) {
					if (isAttribute || context.ElementKey != null)
						ParseUnknownProperty (result, context);
					else
						ParseUnknownElement (context);
					return;
				}
			} catch (Exception ex) {
				LoggingService.LogError ("Could not parse '{0}' of '{1}': {2}", context.LocalName, model.Id, ex.Message);
				model.SetError (ex);
				return;
			}

			// Read-only properties (a cell's reuse identifier) were given at creation.
			if (property.GetSetMethod () == null)
				return;
			try {
				object value;
				if (isAttribute) {
					if (!ParseFromXml (context, property.PropertyType, out value))
						value = ChangeType (context.AsXAttribute.Value, property.PropertyType);
				} else {
					value = ParseCore (context.CreateSubcontext ());
					if (value != null && !property.PropertyType.IsInstanceOfType (value))
						value = ChangeType (value, property.PropertyType);
				}
				property.SetValue (result, value);
			} catch (Exception ex) {
				LoggingService.LogError ("Could not set {0}.{1}: {2}", result.GetType ().Name, property.Name, ex.Message);
			}
		}

		/// <summary>
		/// A variation that applies to the document's size class overrides what its owner states:
		/// its children (not its masks, which the model reads) are parsed as the owner's.
		/// </summary>
		void ParseVariation (ParseContext context, ModelObject model, object result)
		{
			SizeClass sizeClass;
			var current = context.Storyboard == null ? SizeClass.Any : context.Storyboard.CurrentSizeClass;
			if (!SizeClassExtensions.TryParseVariationKey (context.ElementKey, out sizeClass) || !sizeClass.AppliesTo (current))
				return;
			foreach (var child in context.AsXElement.Elements ().Where (e => e.Name.LocalName != "mask").ToArray ())
				ParseMember (MemberContext (context, child), model, result);
		}

		bool InvokeParseElement (ParseContext context, ModelObject model, object result)
		{
			var args = new object [2];
			args [1] = context;
			foreach (var method in GetParseElementMethods (model, result)) {
				args [0] = method.GetParameters () [0].ParameterType.IsInstanceOfType (model) ? model : result;
				if ((bool) method.Invoke (this, BindingFlags.DoNotWrapExceptions, null, args, null))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The ParseElement overloads of this parser that take the model, most specific first,
		/// then those that take the native object.
		/// </summary>
		MethodInfo[] GetParseElementMethods (ModelObject model, object result)
		{
			var nativeType = result == null || result == model ? null : result.GetType ();
			var key = Tuple.Create (GetType (), model.GetType (), nativeType);
			lock (ParseElementMethods) {
				MethodInfo[] methods;
				if (ParseElementMethods.TryGetValue (key, out methods))
					return methods;

				var all = GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where (m => m.Name == "ParseElement" && m.ReturnType == typeof (bool) && m.GetParameters ().Length == 2 && m.GetParameters () [1].ParameterType == typeof (ParseContext))
					.ToArray ();
				var forModel = SortBySpecificity (all.Where (m => FirstParameter (m).IsAssignableFrom (key.Item2)));
				var forNative = nativeType == null ? new MethodInfo [0] : SortBySpecificity (all.Where (m => FirstParameter (m).IsAssignableFrom (nativeType)).Except (forModel));
				methods = forModel.Concat (forNative).ToArray ();
				ParseElementMethods [key] = methods;
				return methods;
			}
		}

		static MethodInfo[] SortBySpecificity (IEnumerable<MethodInfo> methods)
		{
			return methods.OrderByDescending (m => MethodLookup.Depth (FirstParameter (m))).ToArray ();
		}

		static Type FirstParameter (MethodInfo method)
		{
			return method.GetParameters () [0].ParameterType;
		}

		/// <summary>
		/// Parses a child element as an object of the context's model; null when it gives a value
		/// rather than an object.
		/// </summary>
		ModelObject ParseChild (ParseContext context, XElement child)
		{
			var childContext = new ParseContext (context, child);
			ParseCore (childContext);
			return childContext.ModelObject == context.ModelObject ? null : childContext.ModelObject;
		}

		IEnumerable<T> ParseChildren<T> (ParseContext context) where T : ModelObject
		{
			return context.AsXElement.Elements ().ToArray ().Select (e => ParseChild (context, e)).OfType<T> ().ToArray ();
		}

		/// <summary>The member element itself parsed as an object of the context's model.</summary>
		T ParseMemberObject<T> (ParseContext context) where T : ModelObject
		{
			return ParseChild (context, context.AsXElement) as T;
		}

		static void AddSubviews (ProxiedView model, IEnumerable<ProxiedView> views)
		{
			model.SetSubviews (model.Subviews.Concat (views).ToArray ());
		}

		#region Overridable steps

		/// <summary>
		/// Reads the geometry value elements (rect, size, point, real).
		/// </summary>
		protected virtual bool ParseFromXml (ParseContext context, out object result)
		{
			Type type;
			if (context.AsXElement != null && GeometryTypes.TryGetValue (context.LocalName, out type))
				return ParseFromXml (context, type, out result);
			result = null;
			return false;
		}

		/// <summary>
		/// Reads an element as a value of the type: null for no type (a nil element), and the
		/// geometry types. False for any other type.
		/// </summary>
		protected virtual bool ParseFromXml (ParseContext context, Type type, out object result)
		{
			result = null;
			if (type == null)
				return true;
			var element = context.AsXElement;
			if (element == null)
				return false;
			if (type == typeof (RectangleF)) {
				result = new RectangleF (element.AttributeOrDefault ("x", 0f), element.AttributeOrDefault ("y", 0f), element.AttributeOrDefault ("width", 0f), element.AttributeOrDefault ("height", 0f));
				return true;
			}
			if (type == typeof (SizeF)) {
				result = new SizeF (element.AttributeOrDefault ("width", 0f), element.AttributeOrDefault ("height", 0f));
				return true;
			}
			if (type == typeof (PointF)) {
				result = new PointF (element.AttributeOrDefault ("x", 0f), element.AttributeOrDefault ("y", 0f));
				return true;
			}
			if (type == typeof (float) && element.Attribute ("value") != null) {
				result = element.AttributeOrDefault ("value", 0f);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts a parsed value to a property's type: enums through XmlToEnum, YES/NO booleans,
		/// numbers in the invariant culture.
		/// </summary>
		protected virtual object ChangeType (object value, Type type)
		{
			if (value == null || type.IsInstanceOfType (value))
				return value;
			var underlying = Nullable.GetUnderlyingType (type) ?? type;
			var text = value as string;
			if (underlying.IsEnum)
				return text != null ? XmlToEnum (underlying, text) : Enum.ToObject (underlying, value);
			if (underlying == typeof (bool) && text != null && (text == "YES" || text == "NO"))
				return text == "YES";
			return Convert.ChangeType (value, underlying, CultureInfo.InvariantCulture);
		}

		protected virtual PropertyInfo XmlPropertyToClrProperty (object value, string localName)
		{
			return value.GetType ().GetProperties ().FirstOrDefault (p => string.Equals (p.Name, localName, StringComparison.OrdinalIgnoreCase));
		}

		protected virtual object XmlToEnum (Type enumType, string localName)
		{
			return XmlEnumMapper.XmlToEnum (enumType, localName);
		}

		/// <summary>
		/// Makes the native object of an element; the plain parser makes none.
		/// </summary>
		protected virtual object InstantiateNativeObject (ParseContext context, out ProxiedException error)
		{
			error = null;
			return null;
		}

		/// <summary>
		/// The object to use in place of a newly made native object.
		/// </summary>
		protected virtual object WrapViewForRendering (object view)
		{
			return view;
		}

		/// <summary>
		/// An attribute or keyed element naming no property of the native object; skipped here.
		/// </summary>
		protected virtual void ParseUnknownProperty (object result, ParseContext context)
		{
		}

		/// <summary>
		/// An element the parser does not know; skipped here.
		/// </summary>
		protected virtual void ParseUnknownElement (ParseContext context)
		{
		}

		/// <summary>
		/// True when the object's attributes and children are not to be parsed.
		/// </summary>
		protected virtual bool ShouldSkip (object model, ParseContext context)
		{
			return false;
		}

		#endregion

		#region Model ParseElement overloads

		protected virtual bool ParseElement (Storyboard sb, ParseContext context)
		{
			if (context.LocalName != "scenes" || context.AsXElement == null)
				return false;
			// a re-parse of the document replaces its scenes
			sb.Scenes.Clear ();
			sb.Scenes.AddRange (ParseChildren<Scene> (context));
			return true;
		}

		protected virtual bool ParseElement (Xib xib, ParseContext context)
		{
			if (context.LocalName != "objects" || context.AsXElement == null)
				return false;
			xib.Objects.Clear ();
			xib.Objects.AddRange (ParseChildren<ModelObject> (context));
			return true;
		}

		/// <summary>
		/// A scene's controller is the first controller among its objects; it is set as soon as it
		/// is parsed, so layout guides listed after it find it.
		/// </summary>
		protected virtual bool ParseElement (Scene scene, ParseContext context)
		{
			if (context.LocalName != "objects" || context.AsXElement == null)
				return false;
			foreach (var child in context.AsXElement.Elements ().ToArray ()) {
				var controller = ParseChild (context, child) as ProxiedViewController;
				if (controller != null && scene.ViewController == null)
					scene.ViewController = controller;
			}
			return true;
		}

		/// <summary>
		/// Connections (outlets, and segues of controllers), simulated metrics and runtime
		/// attributes, which the model and the parsers read from the element.
		/// </summary>
		protected virtual bool ParseElement (ProxiedUiKitObject model, ParseContext context)
		{
			var element = context.AsXElement;
			if (element == null)
				return false;
			if (context.LocalName == "connections") {
				var controller = model as ProxiedViewController;
				foreach (var connection in element.Elements ()) {
					if (connection.Name.LocalName == "outlet")
						model.Outlets.Add (new Outlet { Element = connection, Parent = model });
					else if (connection.Name.LocalName == "segue" && controller != null)
						controller.Segues.Add (new Segue { Element = connection, Parent = model });
				}
				return true;
			}
			return context.LocalName == "userDefinedRuntimeAttributes" || context.ElementKey == "freeformSize" || SimulatedMetricsContainer.IsMetricsKey (context.ElementKey);
		}

		protected virtual bool ParseElement (ProxiedView model, ParseContext context)
		{
			if (context.AsXElement == null)
				return false;
			if (context.LocalName == "subviews") {
				AddSubviews (model, ParseChildren<ProxiedView> (context));
				return true;
			}
			if (context.LocalName == "constraints") {
				model.Constraints.AddRange (ParseChildren<Constraint> (context));
				return true;
			}
			if (context.ElementKey == "frame") {
				object frame;
				if (ParseFromXml (context, typeof (RectangleF), out frame))
					model.SetFrame ((RectangleF) frame);
				return true;
			}
			if (context.AsXElement.Parent.Name.LocalName == "visualEffectView")
				return ParseVisualEffect (model, context);
			return false;
		}

		/// <summary>
		/// A visual effect view's content view is its subview, parsed onto the native content view;
		/// its effect was read when it was made.
		/// </summary>
		bool ParseVisualEffect (ProxiedView model, ParseContext context)
		{
			if (context.ElementKey != "contentView")
				return context.LocalName == "blurEffect" || context.LocalName == "vibrancyEffect";
			var effectView = model.ProxiedObject as UIVisualEffectView;
			var contentContext = new ParseContext (context, context.AsXElement);
			ParseCore (contentContext, effectView == null ? null : effectView.ContentView, null);
			AddSubviews (model, new [] { (ProxiedView) contentContext.ModelObject });
			return true;
		}

		/// <summary>A constraint's values are read from its element.</summary>
		protected virtual bool ParseElement (Constraint model, ParseContext context)
		{
			return context.AsXAttribute != null;
		}

		protected virtual bool ParseElement (LayoutGuides model, ParseContext context)
		{
			var guide = context.AsXElement == null ? null : ParseMemberObject<LayoutGuide> (context);
			if (guide != null)
				model.Items.Add (guide);
			return guide != null;
		}

		/// <summary>A layout guide's type is read from its element.</summary>
		protected virtual bool ParseElement (LayoutGuide model, ParseContext context)
		{
			return context.AsXAttribute != null;
		}

		protected virtual bool ParseElement (ProxiedViewController model, ParseContext context)
		{
			if (context.AsXElement == null)
				return false;
			if (context.ElementKey == "view") {
				model.View = ParseMemberObject<ProxiedView> (context);
			} else if (context.LocalName == "layoutGuides") {
				model.LayoutGuides = ParseMemberObject<LayoutGuides> (context);
			} else if (context.LocalName == "navigationItem") {
				model.NavigationItem = ParseMemberObject<ProxiedNavigationItem> (context);
			} else if (context.ElementKey == "tabBarItem") {
				model.TabBarItem = ParseMemberObject<ProxiedBarItem> (context);
			} else if (context.LocalName == "toolbarItems") {
				model.ToolbarItems.AddRange (ParseChildren<ProxiedView> (context));
				var controller = model.ProxiedObject as UIViewController;
				if (controller != null)
					controller.ToolbarItems = model.ToolbarItems.Select (i => i.ProxiedObject).OfType<UIBarButtonItem> ().ToArray ();
			} else {
				return false;
			}
			return true;
		}

		protected virtual bool ParseElement (ProxiedNavigationController model, ParseContext context)
		{
			if (context.ElementKey == "navigationBar") {
				model.NavigationBar = ParseMemberObject<ProxiedNavigationBar> (context);
			} else if (context.ElementKey == "toolbar") {
				model.Toolbar = ParseMemberObject<ProxiedToolbar> (context);
			} else if (context.AttributeName == "navigationBarHidden") {
				model.NavigationBarHidden = context.AsXAttribute.Value == "YES";
			} else {
				return false;
			}
			return true;
		}

		protected virtual bool ParseElement (ProxiedTabBarController model, ParseContext context)
		{
			if (context.AsXElement == null || context.LocalName != "tabBar")
				return false;
			model.TabBar = ParseMemberObject<ProxiedView> (context);
			return true;
		}

		protected virtual bool ParseElement (ProxiedPageViewController model, ParseContext context)
		{
			return false;
		}

		protected virtual bool ParseElement (ProxiedNavigationBar model, ParseContext context)
		{
			return ParseItems (model, context);
		}

		protected virtual bool ParseElement (ProxiedTabBar model, ParseContext context)
		{
			return ParseItems (model, context);
		}

		protected virtual bool ParseElement (ProxiedToolbar model, ParseContext context)
		{
			return ParseItems (model, context);
		}

		/// <summary>A bar's items are its subviews.</summary>
		bool ParseItems (ProxiedView model, ParseContext context)
		{
			if (context.AsXElement == null || context.LocalName != "items")
				return false;
			AddSubviews (model, ParseChildren<ProxiedView> (context));
			return true;
		}

		protected virtual bool ParseElement (ProxiedNavigationItem model, ParseContext context)
		{
			if (context.AsXElement == null)
				return false;
			// The items and the title view are also the item's subviews, measured where the bar shows them.
			var key = context.ElementKey ?? context.LocalName;
			if (key == "titleView") {
				model.TitleView = ParseMemberObject<ProxiedView> (context);
				AddSubviews (model, new [] { model.TitleView });
				return true;
			}
			if (key != "leftBarButtonItem" && key != "rightBarButtonItem" && key != "leftBarButtonItems" && key != "rightBarButtonItems")
				return false;
			var items = key.EndsWith ("s") ? ParseChildren<ProxiedBarButtonItem> (context) : new [] { ParseMemberObject<ProxiedBarButtonItem> (context) };
			(key.StartsWith ("left") ? model.LeftBarButtonItems : model.RightBarButtonItems).AddRange (items);
			AddSubviews (model, items);
			return true;
		}

		/// <summary>A bar button item's width is the width of its frame; a custom view is its subview.</summary>
		protected virtual bool ParseElement (ProxiedBarButtonItem model, ParseContext context)
		{
			if (context.AttributeName == "width") {
				var frame = model.Frame;
				model.SetFrame (new RectangleF (frame.X, frame.Y, context.AsXAttribute.Value.ToDesignerFloat (), frame.Height));
				return true;
			}
			if (context.ElementKey != "customView")
				return false;
			model.SetSubviews (ParseMemberObject<ProxiedView> (context));
			return true;
		}

		/// <summary>A table's prototype cells or static sections are its subviews.</summary>
		protected virtual bool ParseElement (ProxiedTableView model, ParseContext context)
		{
			if (context.AsXElement == null)
				return false;
			if (context.LocalName == "prototypes" || context.LocalName == "sections") {
				AddSubviews (model, ParseChildren<ProxiedView> (context));
			} else if (context.ElementKey == "tableHeaderView") {
				model.TableHeaderView = ParseMemberObject<ProxiedView> (context);
			} else if (context.ElementKey == "tableFooterView") {
				model.TableFooterView = ParseMemberObject<ProxiedView> (context);
			} else {
				return false;
			}
			return true;
		}

		protected virtual bool ParseElement (ProxiedTableViewSection model, ParseContext context)
		{
			if (context.AsXElement == null || context.LocalName != "cells")
				return false;
			AddSubviews (model, ParseChildren<ProxiedView> (context));
			return true;
		}

		protected virtual bool ParseElement (ProxiedTableViewCell model, ParseContext context)
		{
			if (context.ElementKey != "contentView" || context.AsXElement == null)
				return false;
			model.SetSubviews (ParseMemberObject<ProxiedView> (context));
			return true;
		}

		/// <summary>
		/// A collection view's cells are its subviews, then its header and footer (kept apart too, so
		/// that they are measured and rendered); its background view is kept apart.
		/// </summary>
		protected virtual bool ParseElement (ProxiedCollectionView model, ParseContext context)
		{
			if (context.AsXElement == null)
				return false;
			if (context.LocalName == "cells") {
				AddSubviews (model, ParseChildren<ProxiedView> (context));
			} else if (context.ElementKey == "backgroundView") {
				model.BackgroundView = ParseMemberObject<ProxiedView> (context);
			} else if (context.ElementKey == "sectionHeaderView") {
				model.HeaderView = ParseMemberObject<ProxiedCollectionReusableView> (context);
				AddSubviews (model, new [] { model.HeaderView });
			} else if (context.ElementKey == "sectionFooterView") {
				model.FooterView = ParseMemberObject<ProxiedCollectionReusableView> (context);
				AddSubviews (model, new [] { model.FooterView });
			} else {
				return false;
			}
			return true;
		}

		/// <summary>
		/// The subviews and constraints of a collection cell's content view become the cell's own;
		/// the content view's own attributes go to the native cell's content view.
		/// </summary>
		protected virtual bool ParseElement (ProxiedCollectionViewCell model, ParseContext context)
		{
			if (context.ElementKey != "contentView" || context.AsXElement == null)
				return false;
			var cell = model.ProxiedObject as UICollectionViewCell;
			var contentContext = new ParseContext (context, context.AsXElement);
			ParseCore (contentContext, cell == null ? null : cell.ContentView, null);
			var content = contentContext.ModelObject as ProxiedView;
			if (content != null) {
				AddSubviews (model, content.Subviews);
				foreach (var constraint in content.Constraints)
					constraint.Parent = model;
				model.Constraints.AddRange (content.Constraints);
			}
			return true;
		}

		protected virtual bool ParseElement (ProxiedSegmentedControl model, ParseContext context)
		{
			if (context.AsXElement == null || context.LocalName != "segments")
				return false;
			AddSubviews (model, ParseChildren<ProxiedView> (context));
			return true;
		}

		protected virtual bool ParseElement (ProxiedSearchBar model, ParseContext context)
		{
			return false;
		}

		protected virtual bool ParseElement (ProxiedTextView model, ParseContext context)
		{
			return false;
		}

		protected virtual bool ParseElement (ProxiedButton model, ParseContext context)
		{
			return false;
		}

		protected virtual bool ParseElement (ProxiedActivityIndicatorView model, ParseContext context)
		{
			return false;
		}

		protected virtual bool ParseElement (ProxiedDatePicker model, ParseContext context)
		{
			return false;
		}

		protected virtual bool ParseElement (ProxiedTapGestureRecognizer model, ParseContext context)
		{
			return false;
		}

		protected virtual bool ParseElement (ProxiedLongPressGestureRecognizer model, ParseContext context)
		{
			return false;
		}

		protected virtual bool ParseElement (ProxiedWKInterfaceController model, ParseContext context)
		{
			if (context.AsXElement == null || context.LocalName != "items")
				return false;
			model.Subviews = model.Subviews.Concat (ParseChildren<ProxiedView> (context)).ToArray ();
			return true;
		}

		/// <summary>The items of a group or a table.</summary>
		protected virtual bool ParseElement (ProxiedWKInterfaceView model, ParseContext context)
		{
			if (context.AsXElement == null || context.LocalName != "items")
				return false;
			AddSubviews (model, ParseChildren<ProxiedView> (context));
			return true;
		}

		protected virtual bool ParseElement (ProxiedWKInterfaceTableRow model, ParseContext context)
		{
			if (context.ElementKey != "rootItem" || context.AsXElement == null)
				return false;
			model.Group = ParseMemberObject<ProxiedWKInterfaceGroup> (context);
			return true;
		}

		protected virtual bool ParseElement (ProxiedWKInterfaceButton model, ParseContext context)
		{
			if (context.ElementKey != "contentGroup" || context.AsXElement == null)
				return false;
			model.Group = ParseMemberObject<ProxiedWKInterfaceGroup> (context);
			return true;
		}

		#endregion
	}
}
