/*
 * Turns storyboard and xib XML into live UIKit objects wrapped by designer model objects, lays
 * them out in the designer window, and copies the resulting frames, sizes and errors back into the
 * models. The base ServerParser walks the XML and calls the overridden hooks here: ParseFromXml
 * picks CLR types, InstantiateNativeObject builds native objects, and the ParseElement overloads
 * apply element-specific properties. After that, Parse hides uninstalled views, writes outlets,
 * renders, and matches constraint conflicts. Native objects are shared through context.Cache,
 * keyed by XML id. View controllers share the static SwizzledViews map with the swizzled loadView,
 * so UIKit installs the parser's own view instead of building one. Each render runs temporary
 * frame constraints, real constraints, layout passes and repeated RefreshFrames calls in a fixed
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using MonoTouch;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using MonoTouch.UIKit;
using MonoTouch.Design.Server;
using Xamarin.Designer;

using IntPtr = System.IntPtr;
using Exception = System.Exception;
using Debug = System.Diagnostics.Debug;
using MonoTouch.GLKit;
using MonoTouch.iAd;
using MonoTouch.MapKit;
using MonoTouch.SceneKit;
using MonoTouch.AVKit;

namespace MonoTouch.Design
{
	/// <summary>
	/// UIKit-specific overrides of the ServerParser hooks; the rendering and frame helpers are
	/// static and take all their state from the ParseContext, the models, or the two static
	/// swizzling collections.
	/// </summary>
	public class UIKitParser : ServerParser
	{	
		public UIKitParser ()
		{
		}
		#region Swizzled UIViewControllers
		// In Classic storyboards, the views are always defined in UIViewControllers.
		// On a UIViewController.loadView, we normally create a new instance of the type
		// and install it in the UIViewController.View property with or without constraints.
		//
		// This is perfect for Classic storyboards but not Unified storyboards. In Unified
		// storyboards, constraints are attached to the UIViewControllers directly, not to
		// the views themselves. To make this worse, UIKit complains that there is no "space
		// available to lay out" if the View is not constrained immediately after being
		// assigned to the View property of the UIViewController.
		//
		// In order to get around this, we must create the native UIView and assign it to
		// the UIViewController's View property ourselves, then replace the loadView method
		// implementation so that UIKit doesn't clobber our UIView.

		static HashSet<Type> SwizzledViewControllers = new HashSet<Type> ();
		/// <summary>
		/// Maps every view controller built by the static InstantiateNativeObject to the view that
		/// loadView should install. A null value means no view element has been parsed for it yet,
		/// so SwizzledLoadView makes a placeholder. Controllers missing from the map get the stock
		/// loadView. Parse clears the map at its start, so entries only live for one parse.
		/// </summary>
		public static Dictionary<UIViewController, UIView> SwizzledViews = new Dictionary<UIViewController, UIView> ();
		/// <summary>
		/// Walks from the requested type up to the nearest class declared in the MonoTouch bindings
		/// (a custom MyController : UIViewController stops at UIViewController) and swizzles
		/// loadView there. HashSet.Add returns false for a class already swizzled, so later
		/// subclasses sharing that base do nothing. If the walk reaches object or null first,
		/// nothing is swizzled.
		/// </summary>
		static void SwizzleViewController (Type viewControllerType)
		{
			var baseType = viewControllerType;
			while (baseType != null && baseType != typeof (object) && !baseType.IsDeclaredInMonoTouch ())
				baseType = baseType.BaseType;
			if (baseType != null && baseType.IsDeclaredInMonoTouch () && SwizzledViewControllers.Add (baseType)) {
				var thisClass = new Class (baseType);
				thisClass.SwizzleInstanceMethod (Selector.GetHandle ("loadView"), SwizzledLoadView);
			}
		}
		/// <summary>
		/// Replacement loadView. originalLoadView is the implementation it replaced and is called
		/// with the same receiver and selector whenever the parser has no view of its own to
		/// install.
		/// </summary>
		static void SwizzledLoadView (IMP0 originalLoadView, IntPtr id, IntPtr sel)
		{
			var that = (UIViewController)Runtime.GetNSObject (id);

			UIView swizzledView;
			// A hit means the controller was created by this parser. The stored value is either
			// the parsed root view or null.
			if (SwizzledViews.TryGetValue (that, out swizzledView)) {
				if (swizzledView == null) {
					// GLKit controllers get a GLK placeholder and AVPlayerViewController gets
					// none. Every other controller gets a PlaceholderView captioned from its class
					// name, with a leading "UI" stripped: UITableViewController becomes
					// "TableViewController" before ToHumanString.
					if (that is GLKViewController) {
						swizzledView = new GLKPlaceholderView ("GLKit View Controller", PlaceholderStyle.ViewController);
					} else if (that is AVPlayerViewController) {
					} else {
						string name = that.GetType ().Name;
						if (name.StartsWith ("UI", StringComparison.Ordinal))
							name = name.Substring (2);
						swizzledView = new PlaceholderView (name.ToHumanString (), PlaceholderStyle.ViewController, null, null);
					}
				}

				// Only the AVPlayerViewController case can still be null here, so that controller
				// builds its view with its own loadView.
				if (swizzledView == null) {
					originalLoadView (id, sel);
				} else {
					// Installing the view directly, without calling the original, keeps UIKit from
					// replacing it.
					that.View = swizzledView;
				}
			} else {
				// Controllers not created by this parser keep UIKit's normal view loading.
				originalLoadView (id, sel);
			}
		}
		#endregion

		/// <summary>
		/// Factories keyed by return type, consulted by InstantiateNativeObject before generic
		/// construction. A type with an entry here is never built with Activator on the first
		/// attempt.
		/// </summary>
		static readonly Dictionary<Type, Func<ParseContext, object>> InstantiateObjectMethods = CreateInstantiateObjectMethods ();
		/// <summary>
		/// Collects every public static method of TypeInstantiators that takes exactly one
		/// ParseContext. Two such methods with the same return type would make Dictionary.Add throw
		/// while the static field initializes.
		/// </summary>
		static Dictionary<Type, Func<ParseContext, object>> CreateInstantiateObjectMethods ()
		{
			var dictionary = new Dictionary<Type, Func<ParseContext, object>> ();
			var methods = typeof (TypeInstantiators).GetMethods (BindingFlags.Static | BindingFlags.Public);
			foreach (var method in methods) {
				var parameters = method.GetParameters ();
				if (parameters.Length == 1 && parameters[0].ParameterType == typeof (ParseContext)) {
					var pCtxt = Expression.Parameter (typeof (ParseContext), "a");
					// Compiles a => (object)Method(a) once, so each later lookup is a direct
					// delegate call rather than MethodInfo.Invoke. The Convert node boxes
					// value-type results.
					var lambda = Expression.Lambda<Func<ParseContext, object>> (Expression.Convert (Expression.Call (null, method, pCtxt), typeof (object)), pCtxt).Compile ();
					dictionary.Add (method.ReturnType, lambda);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Converters keyed by result type, used by ParseFromXml only after the base parser has
		/// declined the element.
		/// </summary>
		static readonly Dictionary<Type, Func<ParseContext, object>> XmlTypeConverters = CreateXmlTypeConverters ();
		/// <summary>
		/// Same construction as CreateInstantiateObjectMethods, but over TypeParser, with the same
		/// duplicate-return-type rule.
		/// </summary>
		static Dictionary<Type, Func<ParseContext, object>> CreateXmlTypeConverters ()
		{
			var dictionary = new Dictionary<Type, Func<ParseContext, object>> ();
			var methods = typeof (TypeParser).GetMethods (BindingFlags.Static | BindingFlags.Public);
			foreach (var method in methods) {
				var parameters = method.GetParameters ();
				if (parameters.Length == 1 && parameters[0].ParameterType == typeof (ParseContext)) {
					var pCtxt = Expression.Parameter (typeof (ParseContext), "a");
					var lambda = Expression.Lambda<Func<ParseContext, object>> (Expression.Convert (Expression.Call (null, method, pCtxt), typeof (object)), pCtxt).Compile ();
					dictionary.Add (method.ReturnType, lambda);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Numeric targets use Convert.ChangeType with the invariant culture, so the string "1.5"
		/// becomes 1.5f whatever the current locale is. The SizeF, RectangleF and PointF branches
		/// only fire when value already has that exact type, and they return a fresh struct built
		/// from its fields. Anything else goes to the base conversion.
		/// </summary>
		protected override object ChangeType (object value, Type type)
		{
			if (type == typeof (float))
				return (float)Convert.ChangeType (value, typeof (float), CultureInfo.InvariantCulture);
			if (type == typeof (int))
				return (int)Convert.ChangeType (value, typeof (int), CultureInfo.InvariantCulture);
			if (type == typeof (uint))
				return (uint)Convert.ChangeType (value, typeof (uint), CultureInfo.InvariantCulture);			
			if (type == typeof (SizeF) && value is SizeF) {
				var typed = (SizeF)value;
				return new SizeF (typed.Width, typed.Height);
			}
			if (type == typeof (RectangleF) && value is RectangleF) {
				var typed = (RectangleF)value;
				return new RectangleF (typed.X, typed.Y, typed.Width, typed.Height);
			}
			if (type == typeof (PointF) && value is PointF) {
				var typed = (PointF)value;
				return new PointF (typed.X, typed.Y);
			}

			return base.ChangeType (value, type);
		}

		/// <summary>
		/// Resolves the CLR property from the runtime type of value, not from a declared type, so
		/// subclasses can expose extra mapped properties.
		/// </summary>
		protected override PropertyInfo XmlPropertyToClrProperty (object value, string localName)
		{
			return ServerTypeSystem.XmlPropertyToClrProperty (value.GetType(), localName);
		}

		protected override object XmlToEnum (Type enumType, string localName)
		{
			return ServerTypeSystem.XmlToEnum (enumType, localName);
		}

		/// <summary>
		/// Chooses the CLR type for an element: the customClass resolved through CustomClassManager
		/// if any, otherwise the type mapped from the element name. The element name must map even
		/// when a custom class resolved; an unknown element returns false with a null result
		/// regardless of customClass.
		/// </summary>
		protected override bool ParseFromXml (ParseContext context, out object result)
		{
			Type type = null;
            string customClassString = context.AsXElement.AttributeOrDefault("customClass", null);
			if (!string.IsNullOrWhiteSpace(customClassString))
				type = ((CustomClassManager)context.CustomClassManager).ToType(customClassString);
			Type elementType;
			// IsWatchKitStoryboard is passed through, so the same element name can map to a
			// different type for WatchKit storyboards.
			if (!ServerTypeSystem.XmlTypeToClrType (context.LocalName, out elementType, context.IsWatchKitStoryboard)) {
				result = null;
				return false;
			}

			if (type == null)
				type = elementType;

			return ParseFromXml (context, type, out result);
		}

		/// <summary>
		/// The base parser gets the first chance. Otherwise a TypeParser converter registered for
		/// exactly this type (no base-type lookup) produces the value. A converter exception is
		/// logged with the type and rethrown, not turned into false.
		/// </summary>
		protected override bool ParseFromXml (ParseContext context, Type type, out object result)
		{
			if (base.ParseFromXml (context, type, out result))
				return true;

			Func<ParseContext, object> converter = null;
			try {
				if (XmlTypeConverters.TryGetValue (type, out converter)) {
					result = converter (context);
					return true;
				}
			}
			catch (Exception ex) {
				LoggingService.LogError ("Error in type parser for: {0}{1}{2}", type, Environment.NewLine, ex);
				throw;
			}

			result = null;
			return false;
		}

		/// <summary>
		/// Runs the whole pass: base parse builds objects, then variations, outlets, tint,
		/// rendering, and, on root contexts, constraint-conflict matching. Timings are only logged.
		/// </summary>
		public override object Parse (ParseContext context)
		{
			// Entries from a previous parse refer to controllers of that parse; clearing first
			// means loadView only sees controllers created during this one.
			SwizzledViews.Clear ();

			var sw = Stopwatch.StartNew ();
			var result = base.Parse (context);
			
			var xib = context.ModelObject as Xib;
			var storyboard = context.ModelObject as Storyboard;
			var scene = context.ModelObject as Scene;
			var viewController = context.ModelObject as ProxiedViewController;
			var uiKitObject = context.ModelObject as ProxiedUiKitObject;

			var constraintMatcher = new ConstraintModelMatcher ();

			// Apply variations before connecting outlets, because a variation may override an outlet
			if (xib != null) {
				// For xibs, top-level controllers are handled before top-level views, and the same
				// order is used again in Render.
				foreach (var child in xib.Objects.OfType<ProxiedViewController>())
					ApplyVariations (child);
				foreach (var child in xib.Objects.OfType<ProxiedView>())
					ApplyVariations (child);
			} else if (storyboard != null) {
				foreach (var child in storyboard.Scenes)
					ApplyVariations (child);
			} else {
				// Scenes, controllers and views passed directly are unwrapped inside
				// ApplyVariations itself.
				ApplyVariations (context.ModelObject);
			}

			// Since connnections are already resolved, we need to go back and set them
			// This step should come after applying variations, because variations can create new connections
			if (xib != null) {
				foreach (var child in xib.Objects.OfType<ProxiedUiKitObject>())
					AttachOutlets (child, context);
			} else if (storyboard != null) {
				// AttachOutlets returns early on a null model, so scenes without a view controller
				// are skipped.
				foreach (var child in storyboard.Scenes)
					AttachOutlets (child.ViewController, context);
			} else if (scene != null) {
				AttachOutlets (scene.ViewController, context);
			} else if (viewController != null) {
				AttachOutlets (viewController, context);
			} else if (uiKitObject != null) {
				AttachOutlets (uiKitObject, context);
			}

			var window = (UIWindow)context.Window;
			// On the current (non-legacy) UI the window tint is reset on every parse. Storyboards
			// supply their global tint; xibs and other roots assign null, which restores UIKit's
			// default tint instead of keeping the previous document's.
			if (!NativeExtensions.ApplicationUsesLegacyUI) {
				UIColor tintColor = null;

				if (context.Storyboard is Storyboard)
					tintColor = (UIColor)((Storyboard)context.Storyboard).GlobalTintColor;

				window.TintColor = tintColor;
			}

			// need tp do lay the frames out after attach outlets because you can have
			// variations that hide or show UI element.

			var start = DateTime.Now;
			// Rendering goes after outlets because a variation may hide or show an element; only
			// this call is covered by the "Rendering took" figure.
			Render (context);
			
			double ms = (DateTime.Now - start).TotalMilliseconds;

			// Conflict matching only runs for the root context, and only when there is no
			// storyboard or the storyboard uses autolayout.
			if (context.IsRoot) {
				if (context.Storyboard == null || context.Storyboard.UseAutolayout) {
					var constraintStart = DateTime.Now;
					constraintMatcher.ParseLogsIfNecessary ();
					constraintMatcher.MatchConflictsWithModel (context.ModelObject);
					LoggingService.LogInfo ("Matching constraints took: {0}", (DateTime.Now - constraintStart).TotalMilliseconds);
				}
			}

			sw.Stop ();
			LoggingService.LogInfo ("Rendering took: {0}ms", ms);
			LoggingService.LogInfo ("Server parse took {0}ms", sw.ElapsedMilliseconds);

			return result;
		}

		/// <summary>
		/// Unwraps Scene to its controller and the controller to its root view, then walks the view
		/// tree. It only ever sets Hidden to true on native views whose model is not installed;
		/// installed views are left as they are.
		/// </summary>
		internal static void ApplyVariations (ModelObject model)
		{
			var scene = model as Scene;
			if (scene != null)
			    model = scene.ViewController;
			
			var viewController = model as ProxiedViewController;
			if (viewController != null)
			    model = viewController.View;
			
			var view = model as ProxiedView;
			if (view != null) {
				var nativeView = view.ProxiedObject as UIView;
				if (nativeView != null) {
					// Make sure that view is invisible until the view is installed
					if (!view.Installed)
						nativeView.Hidden = true;
				}
				
				foreach (var child in view.Subviews)
				    ApplyVariations (child);
			}
		}
		
		/// <summary>
		/// Dispatches on the model's type, from Xib and Storyboard down to any other
		/// ProxiedUiKitObject, which only gets Renderer.Preflight. Each controller, view or scene
		/// renders inside its own NSAutoreleasePool, so native objects autoreleased while rendering
		/// one are drained before the next starts.
		/// </summary>
		internal static void Render(ParseContext context) {
			var xib = context.ModelObject as Xib;
			if (xib != null) {
				foreach (var controller in xib.Objects.OfType<ProxiedViewController>()) {
					using (new NSAutoreleasePool ()) {
						RenderTheViewController (controller, context);
					}
				}
				
				foreach (var view in xib.Objects.OfType<ProxiedView>()) {
					using (new NSAutoreleasePool ()) {
						RenderTheView (view, context);
					}
				}
			} else {
				var storyboard = context.ModelObject as Storyboard;
				if (storyboard != null) {
					foreach (var scene in storyboard.Scenes) {
						using (new NSAutoreleasePool ()) {
							RenderTheScene (scene, context);
						}
					}
				} else {
					var scene = context.ModelObject as Scene;
					if (scene != null) {
						using (new NSAutoreleasePool ()) {
							RenderTheScene (scene, context);
						}
					} else {
						var controller = context.ModelObject as ProxiedViewController;
						if (controller != null) {
							using (new NSAutoreleasePool ()) {
								RenderTheViewController (controller, context);
							}
						} else {
							var view = context.ModelObject as ProxiedView;
							if (view != null) {
								using (new NSAutoreleasePool ()) {
									RenderTheView (view, context);
								}
							} else {
								var wkWindowController = context.ModelObject as ProxiedUiKitObject;
								if (wkWindowController != null) {
									Renderer.Preflight (wkWindowController);
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Catches everything so one broken view records its error on its model instead of aborting
		/// the rest of the document.
		/// </summary>
		static void RenderTheView (ProxiedView view, ParseContext context)
		{
			try {
				RenderTheViewCore (view, context);
			} catch (Exception ex) {
				view.SetError (ex);
			}
		}

		/// <summary>
		/// Renders one top-level view in a fixed order: preflight and metrics, a layout pass,
		/// temporary frame constraints, frame refresh, native rendering, another refresh, real
		/// constraints, a final layout, and a refresh in the constraint-update phase. The view's
		/// original location is then restored, so the pass can only change the view's size.
		/// </summary>
		static void RenderTheViewCore (ProxiedView view, ParseContext context)
		{
			var window = (UIWindow)context.Window;
			var viewObj = view.ProxiedObject as UIView;
			// The native frame's location is preferred over the model's when a native view exists,
			// because the refresh passes below overwrite the model frame.
			PointF originalLocation = view.Frame.Location;
			if (viewObj != null) {
				originalLocation = new PointF (viewObj.Frame.Location.X, viewObj.Frame.Location.Y);
			}
			
			Renderer.Preflight (view);

			SimulatedMetricsContainer metrics = view.SimulatedMetrics;
			
			// A top-level xib view that declares simulated metrics takes them from the
			// storyboard's calculation when a storyboard is present, instead of its own
			// SimulatedMetrics.
			if (context.Storyboard != null && view.Parent is Xib && view.HasSimulatedMetrics)
				metrics = context.Storyboard.CalculateMetrics(view);
			
			Renderer.ApplyMetrics (metrics, window, view, view.ProxiedObject);

			if (viewObj != null) {
				// The window's root view is laid out before this view; a failure here is recorded
				// on the model and the pass continues.
				try {
					window.RootViewController.View.SetNeedsLayout ();
					window.RootViewController.View.LayoutIfNeeded ();
					viewObj.SetNeedsLayout ();
					viewObj.LayoutIfNeeded ();
				} catch (Exception ex) {
					view.SetError (ex);
				}
			}

			// Pins every eligible view to its parsed frame with temporary width, height, leading
			// and top constraints, so views without real constraints keep their designed size
			// during layout.
			CreateConstraintsForFrame (view);
			
			RefreshFrames (view, context, false);
			RecursiveRender (window, view);
			RefreshFrames (view, context, false);

			// Adds the parsed constraints and removes the temporary ones from views that the real
			// constraints actually reference.
			AttachConstraints (view, context);
			try {
				if (viewObj != null) {
					viewObj.LayoutIfNeeded ();
				}
				// true selects the constraint-update phase, so this refresh records the frames
				// produced by the real constraints.
				RefreshFrames (view, context, true);
			}
			catch (Exception ex) {
				view.SetError (ex);
			}

			RefreshSizeProperties (view);
			// The model keeps the size layout produced but goes back to its original location.
			view.SetFrame (new RectangleF (originalLocation, view.Frame.Size), false);
		
			// If this object is constrained, don't directly change the 
			// position of the frame, only change the size.  The position
			// should be determined by autolayout/outside source.
			if (Constraint.HasConstraintsAffecting (view)) {
				// For views that constraints affect, ConstrainedFrame gets the same treatment,
				// keeping only its computed size.
				view.ConstrainedFrame = new RectangleF (originalLocation, view.ConstrainedFrame.Size);
			}
		}
		
		/// <summary>
		/// Writes each outlet of a top-level model into its native object. The native property must
		/// carry [Export] with a selector, or fall back to its name, equal to outlet.Property; with
		/// outlet "titleLabel", a property exported as "titleLabel" receives the object cached
		/// under outlet.Destination. Placeholders are replaced by their ActualObject. The first
		/// matching property that resolves wins.
		/// </summary>
		static void AttachOutlets (ProxiedUiKitObject model, ParseContext context)
		{
			if (model == null || model.ProxiedObject == null)
				return;
			
			var obj = model.ProxiedObject;
			// Placeholders stand in for objects that could not be built, so they have no real
			// properties to receive outlets.
			if (obj is IPlaceholder)
				return;
			
			var objType = obj.GetType ();
			
			try {
				foreach(var outlet in model.Outlets) {
					// Non-public properties are searched too, since [Export] properties on
					// generated partial classes need not be public.
					foreach (var property in objType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
						var export = property.GetCustomAttribute<ExportAttribute> (inherit: true);
						if (export != null && outlet.Property == (export.Selector ?? property.Name)) {
							object linked;
							// If the destination id is not cached, the scan moves on to other
							// properties and this outlet stays unset without an error.
							if (context.Cache.TryGetValue (outlet.Destination, out linked)) {
								var placeholder = linked as IPlaceholder;
								if (placeholder != null)
									linked = placeholder.ActualObject;
								property.SetValue (obj, linked);
								break;
							}
						}
					}
				}
			} catch (Exception ex) {
				// One exception stops the remaining outlets of this model and is recorded on it
				// instead of propagating.
				model.SetError (ex);
			}
		}

		static void AttachConstraints (Scene scene, ParseContext context)
		{
			if (scene != null)
				AttachConstraints (scene.ViewController, context);
		}
		
		/// <summary>
		/// Passes the native controller down so constraints that involve its layout guides can be
		/// created against it.
		/// </summary>
		static void AttachConstraints (ProxiedViewController controller, ParseContext context)
		{
			if (controller != null)
				AttachConstraints (controller.View, context, (UIViewController)controller.ProxiedObject);
		}
		
		/// <summary>
		/// Installs a view's parsed constraints and recurses. Constraints not involving layout
		/// guides use their native objects, skipping any that have none. When a controller is
		/// known, layout-guide constraints are built on demand, and the controller is passed on to
		/// every subview. Temporary frame constraints are removed only when the view uses
		/// autolayout and is referenced by its own constraints or by those of its superview, given
		/// as parentConstraints.
		/// </summary>
		static void AttachConstraints(ProxiedView view, ParseContext context, UIViewController parentController = null, NSLayoutConstraint[] parentConstraints = null) {
			if (view == null)
				return;

			NSLayoutConstraint[] viewConstraints = null;
			var viewObj = view.ProxiedObject as UIView;
			if (viewObj != null) {
				IEnumerable<NSLayoutConstraint> constraints = view.Constraints
					.Where (c => c.Installed && !IsLayoutGuideInvolvedIn (context, c))
					.Select (c => c.ProxiedObject as NSLayoutConstraint)
					.Where (c => c != null);
				
				if (parentController != null) {
					constraints = constraints.Concat (view.Constraints
						.Where (c => c.Installed && IsLayoutGuideInvolvedIn (context, c))
						.Select (c => CreateLayoutGuideConstraintIfNecessary (context, parentController, c)));
				}
				viewConstraints = constraints.ToArray ();
				
				// Only view temporary constraints if this view is in autolayout and does not awake from nib
				if (!view.TranslatesAutoresizingMaskIntoConstraints && IsConstrained (viewObj, viewConstraints, parentConstraints)) {
					if (view.TemporaryConstraints != null)
						viewObj.RemoveConstraints ((NSLayoutConstraint[])view.TemporaryConstraints);
					if (view.TemporarySuperviewConstraints != null)
						viewObj.Superview.RemoveConstraints ((NSLayoutConstraint[])view.TemporarySuperviewConstraints);
				}
			}

			// Subviews go first, so their temporary constraints are already gone when this view's
			// constraints, which may reference them, are added.
			foreach (var subview in view.Subviews)
				AttachConstraints (subview, context, parentController, viewConstraints);

			// viewConstraints is only non-null when viewObj was a UIView, so the dereference here
			// cannot see a null view.
			if (viewConstraints != null && viewConstraints.Length > 0)
				viewObj.AddConstraints (viewConstraints);
		}
		
		static void CreateConstraintsForFrame (ProxiedViewController model)
		{
			if (model.View != null)
				CreateConstraintsForFrame (model.View);
		}

		/// <summary>
		/// Gives each eligible view temporary constraints equal to its parsed frame: width and
		/// height from the alignment rect, plus leading and top offsets to the superview. They are
		/// stored on the model so AttachConstraints can remove them later. A view qualifies only if
		/// it can be constrained, has a native superview, and does not translate its autoresizing
		/// mask. Subviews are always visited, whether or not this view qualified.
		/// </summary>
		static void CreateConstraintsForFrame (ProxiedView model)
		{
			var viewObj = model.ProxiedObject as UIView;
			var superView = viewObj == null ? null : viewObj.Superview;

			if (model.CanConstrain && viewObj != null && superView != null && !viewObj.TranslatesAutoresizingMaskIntoConstraints) {
				// Create the constraints on the frame
				var frame = viewObj.AlignmentRectForFrame (model.Frame);
				
				// Constant-only constraints (no second item, multiplier 1) fix the size; for frame
				// (10, 20, 100, 44) they pin width 100 and height 44, after AlignmentRectForFrame
				// adjusts for alignment insets.
				var alignWidth = NSLayoutConstraint.Create (viewObj, NSLayoutAttribute.Width, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, frame.Width);
				var alignHeight = NSLayoutConstraint.Create (viewObj, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, frame.Height);

				// Figure out if the stackview is going to add constraints itself
				if (model is ProxiedStackView && model.Subviews.Length > 0) {
					// Probes the stack view: its installed supporting constraints are added for a
					// moment, the ambiguous layout variables are read, and the constraints are
					// removed again so the real install happens in AttachConstraints.
					var nativeStackView = (UIView)model.ProxiedObject;
					var nativeSuperview = nativeStackView.Superview;
					
					var constraints = model.GetSupportingConstraints().Where(t => t.Installed).ToArray();
					
					var constraintsForStackView = constraints
						.Where (t => t.ParentView == model)
						.Select (t => (NSLayoutConstraint)t.ProxiedObject)
						.Where (o => o != null).ToArray ();
					
					var constraintsForSuperView = constraints.Where (t => t.ParentView == model.Parent)
						.Select (t => (NSLayoutConstraint)t.ProxiedObject)
						.Where (o => o != null).ToArray ();
					
					nativeStackView.AddConstraints (constraintsForStackView);
					nativeSuperview.AddConstraints (constraintsForSuperView);
					
					var missing = nativeStackView.GetLayoutVariablesWithAmbiguousValue ().ToArray ();
					
					nativeStackView.RemoveConstraints (constraintsForStackView);
					nativeSuperview.RemoveConstraints (constraintsForSuperView);
					
					// The fixed width, or below the height, is dropped when the stack view has no
					// supporting constraints or reports that dimension as ambiguous.
					if (constraints.Length == 0 || missing.Any (t => t == ConstraintTypeFlags.Width))
						alignWidth = null;
					
					if (constraints.Length == 0 || missing.Any (t => t == ConstraintTypeFlags.Height))
						alignHeight = null;
				}
				
				// Children of a stack view only get fixed sizes for dimensions without an
				// intrinsic metric. A label with intrinsic width gets no width constraint, while a
				// plain UIView gets both. They get no position constraints, because the stack
				// places them.
				if (model.Parent is ProxiedStackView) {
					model.TemporaryConstraints = new NSLayoutConstraint [] { 
						(viewObj.IntrinsicContentSize.Width == UIView.NoIntrinsicMetric) ? alignWidth : null,
						(viewObj.IntrinsicContentSize.Height == UIView.NoIntrinsicMetric) ? alignHeight : null
					}.Where (t => t != null).ToArray ();
				} else {
					model.TemporaryConstraints = new NSLayoutConstraint [] { alignWidth, alignHeight }
						.Where (t => t != null).ToArray();
				}
				
				if (model.TemporaryConstraints != null)
					viewObj.AddConstraints ((NSLayoutConstraint [])model.TemporaryConstraints);
				
				// Position constraints use the alignment rect's origin as constants against the
				// superview's leading and top edges, for example leading 10 and top 20.
				if (!(model.Parent is ProxiedStackView)) {
					// Create the constraints on the position within the frame
					model.TemporarySuperviewConstraints = new NSLayoutConstraint [] {
						NSLayoutConstraint.Create (viewObj, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, superView, NSLayoutAttribute.Leading, 1, frame.X),
						NSLayoutConstraint.Create (viewObj, NSLayoutAttribute.Top, NSLayoutRelation.Equal, superView, NSLayoutAttribute.Top, 1, frame.Y),
					};
					
					superView.AddConstraints ((NSLayoutConstraint [])model.TemporarySuperviewConstraints);
				}
			}
			
			// Fix the frames of all subviews
			foreach (var view in model.Subviews)
				CreateConstraintsForFrame (view);
		}
		
		/// <summary>
		/// True when any constraint among the view's own and its superview's has this view as its
		/// first or second item. A null parentConstraints counts as none.
		/// </summary>
		static bool IsConstrained (UIView view, NSLayoutConstraint[] newConstraints, IEnumerable<NSLayoutConstraint> parentConstraints)
		{
			return newConstraints.Concat (parentConstraints ?? Enumerable.Empty<NSLayoutConstraint> ()).Any (c => c.FirstItem == view || c.SecondItem == view);
		}

		/// <summary>
		/// Resolves each endpoint id through the cache and reports whether either one is a
		/// layout-support object, such as a controller's top or bottom layout guide.
		/// </summary>
		static bool IsLayoutGuideInvolvedIn (ParseContext context, Constraint c)
		{
			object firstView, secondView;
			return (c.FirstItem != null && context.Cache.TryGetValue (c.FirstItem, out firstView) && firstView is IUILayoutSupport) 
				|| (c.SecondItem != null && context.Cache.TryGetValue (c.SecondItem, out secondView) && secondView is IUILayoutSupport);
		}

		/// <summary>
		/// One-to-one mapping of the designer's attribute enum; any value not listed becomes
		/// NoAttribute.
		/// </summary>
		static NSLayoutAttribute DesignerLayoutAttributeToUIKitLayoutAttribute(LayoutAttribute attribute) {
			switch (attribute) {
			case LayoutAttribute.Left: return NSLayoutAttribute.Left;
			case LayoutAttribute.Width: return NSLayoutAttribute.Width;
			case LayoutAttribute.Height: return NSLayoutAttribute.Height;
			case LayoutAttribute.Right: return NSLayoutAttribute.Right;
			case LayoutAttribute.CenterX: return NSLayoutAttribute.CenterX;
			case LayoutAttribute.Top: return NSLayoutAttribute.Top;
			case LayoutAttribute.Bottom: return NSLayoutAttribute.Bottom;
			case LayoutAttribute.Leading: return NSLayoutAttribute.Leading;
			case LayoutAttribute.Trailing: return NSLayoutAttribute.Trailing;
			case LayoutAttribute.CenterY: return NSLayoutAttribute.CenterY;
			case LayoutAttribute.Baseline: return NSLayoutAttribute.Baseline;
			case LayoutAttribute.FirstBaseline: return NSLayoutAttribute.FirstBaseline;
			case LayoutAttribute.LeftMargin: return NSLayoutAttribute.LeftMargin;
			case LayoutAttribute.RightMargin: return NSLayoutAttribute.RightMargin;
			case LayoutAttribute.LeadingMargin: return NSLayoutAttribute.LeadingMargin;
			case LayoutAttribute.TrailingMargin: return NSLayoutAttribute.TrailingMargin;
			case LayoutAttribute.TopMargin: return NSLayoutAttribute.TopMargin;
			case LayoutAttribute.BottomMargin: return NSLayoutAttribute.BottomMargin;
			case LayoutAttribute.CenterXWithinMargins: return NSLayoutAttribute.CenterXWithinMargins;
			case LayoutAttribute.CenterYWithinMargins: return NSLayoutAttribute.CenterYWithinMargins;
			}
			
			return NSLayoutAttribute.NoAttribute;
		}

		/// <summary>
		/// Returns the native constraint already attached to the model. Otherwise it builds one
		/// from the cached endpoint objects, copies relation, multiplier, constant and priority,
		/// and stores it on the model, so later calls reuse the same native constraint. An endpoint
		/// id missing from the cache passes a null item to NSLayoutConstraint.Create.
		/// </summary>
		static NSLayoutConstraint CreateLayoutGuideConstraintIfNecessary (ParseContext context, UIViewController controller, Constraint constraint)
		{
			if (constraint.ProxiedObject != null)
				return (NSLayoutConstraint)constraint.ProxiedObject;
			
			var firstAttr = DesignerLayoutAttributeToUIKitLayoutAttribute (constraint.FirstAttribute);
			var secondAttr = DesignerLayoutAttributeToUIKitLayoutAttribute (constraint.SecondAttribute);

			object item1, item2;
			context.Cache.TryGetValue (constraint.FirstItem, out item1);
			context.Cache.TryGetValue (constraint.SecondItem, out item2);
			
			var nativeConstraint = NSLayoutConstraint.Create (
				(INativeObject)item1,
				firstAttr,
				constraint.Relation,
				(INativeObject)item2,
				secondAttr,
				constraint.Multiplier,
				constraint.Constant);
			nativeConstraint.Priority = constraint.Priority;
			constraint.ProxiedObject = nativeConstraint;
			return nativeConstraint;
		}


		#region ServerParser Overrides
		/// <summary>
		/// Builds the native object for the current element. The base parser is tried first.
		/// Otherwise the element name gives the model type, a customClass that subclasses it
		/// replaces it, and an existing cached object with the same id is reused. New objects come
		/// from a TypeInstantiators factory or generic construction. On failure, unsupported or
		/// plain views and controllers become error placeholders. Other types are retried once with
		/// the model type if no factory was used, and otherwise the method logs and returns null.
		/// </summary>
		protected override object InstantiateNativeObject (ParseContext context, out ProxiedException error)
		{
			var nativeObject = base.InstantiateNativeObject (context, out error);
			if (nativeObject != null)
				return nativeObject;

			Type modelType = null;
			if (!ServerTypeSystem.XmlTypeToClrType (context.LocalName, out modelType, context.IsWatchKitStoryboard) 
				|| modelType == null)
				return null;

			var type = modelType;
            var customClassString = context.AsXElement.AttributeOrDefault("customClass", null);
            var customClass = ((CustomClassManager)context.CustomClassManager).TryGetCustomClassInfo(customClassString);
			if (customClass != null) {
				// A custom class that is not a subclass of the element's type records an error but
				// does not stop creation; the element's own type is used and customClass is
				// cleared, so the generic path does not treat it as custom.
				if (modelType.IsAssignableFrom (customClass.Type)) {
					type = customClass.Type;
				} else {
					error = new ProxiedException (string.Format ("Custom class of type '{0}' is not a subclass of '{1}'", customClass.Type.FullName, type.FullName));
					customClass = null;
				}
			}

			// UICollectionViewController stores the UICollectionViewLayout, which is supposed to
			// be immutable. We remap UICollectionViewLayout to a mutable type UICollectionViewFlowLayout.
			if (type == typeof(UICollectionViewLayout))
				type = typeof(UICollectionViewFlowLayout);
			
			// Hook into UIViewController.loadView so we can see which objects are handling their
			// own creation (i.e. custom nibs).
			if (typeof (UIViewController).IsAssignableFrom (type))
				SwizzleViewController (type);
			
			// Create instance of type
			// Apply custom class
			// Apply user defined properties
			// 
			// Don't create a type of the model, use the class set in the custom class

            Func<ParseContext, object> instantiator = null;
            var id = context.AsXElement.GetId ();
            // An object already cached under this id is returned as is and no new instance is
            // made; elements without an id always create one.
            if (string.IsNullOrEmpty (id) || !context.Cache.TryGetValue (id, out nativeObject)) {
				try {
					if (InstantiateObjectMethods.TryGetValue (type, out instantiator)) {
						nativeObject = instantiator (context);
					} else {
						// We check this first since it almost always means the constructors will fail
						if (customClass != null && customClass.StaticCtorException != null)
							throw customClass.StaticCtorException;
						
						nativeObject = InstantiateNativeObject(context, type, customClass);

						// Mark the control as in design mode
						var component = nativeObject as IComponent;
						// Only objects made by the generic path are sited; objects from
						// TypeInstantiators factories are returned without a DesignerSite.
						if (component != null)
							component.Site = new Server.DesignerSite ();
					}
				}
				catch (Exception ex) {
					// This error replaces any earlier custom-class error, so the model sees only
					// the construction failure.
					error = new ProxiedException (ex);

					// Placeholder choice is driven by the element's own type, while the caption
					// shows the custom class name that failed.
					if (modelType == typeof (UIView) || (!NativeExtensions.IsSupported (modelType) && typeof (UIView).IsAssignableFrom (modelType)))
						nativeObject = new PlaceholderView (type.Name, PlaceholderStyle.Error | PlaceholderStyle.CenterView, type, null);
					else if (!NativeExtensions.IsSupported (modelType) && typeof (UIViewController).IsAssignableFrom (modelType))
						nativeObject = new PlaceholderViewController (type.Name, PlaceholderStyle.Error | PlaceholderStyle.Inset | PlaceholderStyle.CenterViewController, type, null);
					else if (instantiator == null) {
						// The retry with the element's own type is outside the try, so an
						// exception from it propagates to the caller.
						if (InstantiateObjectMethods.TryGetValue (modelType, out instantiator)) {
							nativeObject = instantiator (context);
						} else {
							nativeObject = InstantiateNativeObject(context, modelType);
						}
					} else {
						// A factory already ran and failed, so no retry is attempted.
						LoggingService.LogError ("Could not create: {0}{1}{2}", type, Environment.NewLine, ex);
						return null;
					}
				}
			}
			
			return nativeObject;
		}

		/// <summary>
		/// Generic construction with designer substitutions. SceneKit views become placeholders
		/// without a real instance. UISearchDisplayController and its subclasses become
		/// UISearchController on iOS 8 and later. Unsupported types become error placeholders, or
		/// null for gesture recognizers, and throw for anything else. UIStackView becomes
		/// DesignerStackView. Every controller created here is registered in SwizzledViews with a
		/// null view.
		/// </summary>
		static object InstantiateNativeObject (ParseContext context, Type type, CustomClassInfo customClass = null)
		{
			if (typeof (SCNView).IsAssignableFrom (type)) {
				return new PlaceholderView("Scene Kit View", PlaceholderStyle.CenterView, type, null);
			}

			// Ugly, but allows the designer to restore the original instanceof behavior in iOS8 where
			// UISearchDisplayController is not available anymore
			if (typeof (UISearchDisplayController).IsAssignableFrom (type) && ServerParser.AtLeastiOS8) {
				type = typeof (UISearchController);
			}

			// If the constructors are not going to work, then we need to create our placeholders here
			if (!NativeExtensions.IsSupported (type)) {
				if (typeof (UIViewController).IsAssignableFrom (type))
					return new PlaceholderViewController (type.Name, PlaceholderStyle.Error | PlaceholderStyle.Inset | PlaceholderStyle.CenterViewController, type, null);
				if (typeof (UIView).IsAssignableFrom (type))
					return new PlaceholderView (type.Name, PlaceholderStyle.Error | PlaceholderStyle.CenterView, type, null);
				if (typeof (UIGestureRecognizer).IsAssignableFrom (type))
					return null;
				else 
					throw new NotSupportedException (string.Format ("Could not create a placeholder for the unsupported type '{0}'", type.FullName));
			}

			// Create instance of type.
			// Some components require the proper creation before calling ctor.
			// Since UIButtons are promiscuous, deal with this special case here only.
			// .ctor (IntPtr handle) is the constructor used by MonoTouch classes to create wrapper objects 
			// around existing native objects. Use it to create the underlying (native) object before 
			// calling the default constructor (ctor ()) to initialize managed bits that would not come
			// from unmanaged memory

			if (typeof (UIStackView) == type)
				type = typeof (DesignerStackView);

			object nativeObject;
			// Without a custom class, the public parameterless constructor runs as for any managed
			// type.
			if (customClass == null) {
				// This is the case of a UIView that doesn't specified a custom class
				nativeObject = Activator.CreateInstance (type);
			} else {
				// This is the case where we probably are going to crash. The custom class should
				// subclass the method to avoid this crash.
				//
				// IMPORTANT: This is another case where we skip calling the Ctor, because it could
				// potentially be designed to only work in runtime.
				
				//the customClass name needs to be resolved b/c otherwise it would have failed when getting the instance manager
				var cls = new Class (type);
				
				// A zero handle means no native class is registered for the type, so the native
				// allocation below would have nothing to allocate.
				if (cls.Handle == IntPtr.Zero)
					throw new NotSupportedException ("The designer does not support loading third-party Objective-C libraries.");
				
				// The type's override of init is removed, so the native allocation below does not
				// call back into the custom managed code.
				NativeExtensions.RemoveOverride (type, NativeExtensions.Selectors.init);
				
				var typeAttr = context.AsXElement.AttributeOrDefault ("buttonType", null);
				// UIAlertView and UIActionSheet are truly troublesome
				// UIButton is strange because it simply does not properly override init through ObjC for some reason
				IntPtr handle;
				// Buttons given a buttonType attribute are created through the button-type factory
				// with that type, since the type can only be chosen at creation.
				if (typeAttr != null && type.IsSubclassOf (typeof (UIButton))) {
					handle = NativeExtensions.ButtonWithType (cls, ServerTypeSystem.XmlToEnum<UIButtonType> (typeAttr));
				} else {
					// We call AllocInit() instead of New() on the Class directly because custom
					// bindings using ObjCRuntime.BaseType (CustomClasses) can sometimes cause a
					// three-way deadlock.
					handle = NativeExtensions.AllocInit (cls);
				}

				// The IntPtr constructor wraps the handle allocated above, so the custom class's
				// parameterless constructor never runs.
				nativeObject = Activator.CreateInstance (type, handle);
			}
			
			// The null entry tells SwizzledLoadView to build a placeholder until a view element
			// for this controller replaces it.
			if (nativeObject is UIViewController)
				UIKitParser.SwizzledViews.Add ((UIViewController)nativeObject, null);
			
			return nativeObject;
		}
		
		/// <summary>
		/// Replaces views that are not drawn live on the canvas with captioned placeholders that
		/// keep the original type and instance. GLKViews get a GLK placeholder without the
		/// instance, date pickers are replaced only on iOS 8 and later, and a UIWindow becomes a
		/// plain UIView so it can sit in the view tree. All other views are returned unchanged.
		/// </summary>
		protected override object WrapViewForRendering (object view)
		{
			return 
				view is MKMapView ? new PlaceholderView( "Map View", PlaceholderStyle.CenterView, view.GetType(), view ) :
				view is UIWebView ? new PlaceholderView( "Web View", PlaceholderStyle.CenterView, view.GetType(), view ) : 
				view is ADBannerView ? new PlaceholderView( "Ad Banner View", PlaceholderStyle.CenterView, view.GetType(), view ) :
				view is UIDatePicker && ServerParser.AtLeastiOS8 ? new PlaceholderView( "Date Picker View", PlaceholderStyle.CenterView, view.GetType(), view ) :		// iOS 8 UIDatePicker can be finnicky
				view is GLKView ? new GLKPlaceholderView( "GL View", PlaceholderStyle.CenterView ) :
				view is SCNView ? new PlaceholderView( "Scene Kit View", PlaceholderStyle.CenterView, view.GetType(), view ) :
				view is UIWindow ? new UIView() :
				view;
		}

		/// <summary>
		/// Unknown properties are only logged, and parsing of the element's other properties
		/// continues.
		/// </summary>
		protected override void ParseUnknownProperty (object result, ParseContext context)
		{
			LoggingService.LogError ("Could not find {0}.{1}", result.GetType (), context.LocalName);
		}
		
		/// <summary>
		/// Lays out bar button items by hand in three passes. It takes the bar's last models.Length
		/// subviews as the item views, in model order. Fixed spaces get their model width. Each run
		/// of spacers shares what is left between the view before the run and the view after it.
		/// Finally spacers are placed 4 points after the previous view, and every item frame is
		/// copied into its model. A hidden bar is left untouched.
		/// </summary>
		static void RefreshFramesForBarSubviews (UIView bar, ProxiedView[] models, bool startConstraintUpdatePhase)
		{
			if (bar.Hidden)
				return;

			bar.LayoutIfNeeded ();
			// With 3 models and 5 bar subviews, Skip(2) keeps subviews 2 to 4 as the item views.
			var views = bar.Subviews.Skip (bar.Subviews.Length - models.Length).ToArray ();
			for (int i = 0; i < models.Length; i++) {
				if (views [i] is FixedSpaceView) {
					views [i].Frame = new RectangleF (0, 0, ((ProxiedBarButtonItem)models [i]).Width.GetValueOrDefault(), 0);
				}
			}
			for (int i = 0; i < models.Length; i++) {
				if (views [i] is ProxiedBarSpaceView) {
					// find first non-spacer item
					int spaceCount = 0;
					int j = i;
					float startx = (i == 0 ? 0 : views [i - 1].Frame.Right);

					// Collects one run of consecutive spacers. Fixed widths push the start point
					// right and flexible spaces are counted. A run of only fixed spaces leaves
					// spaceCount at 0, and the division below is then never reached.
					while (j < views.Length && views [j] is ProxiedBarSpaceView) {
						if (views [j] is FixedSpaceView) {
							startx += views [j].Frame.Width;
						} else if (views [j] is FlexibleSpaceView) {
							spaceCount++;
						}
						j++;
					}
					// The run ends at the next item's left edge, or 4 points short of the bar's
					// width if it reaches the end. With a button ending at 50, two flexible spaces
					// and a button starting at 250: 250 - 50 - 2 * 8 = 184, so each flexible space
					// gets 92.
					float availableSpace = ((j == views.Length ? bar.Frame.Width - 4 : views [j].Frame.Left) - startx);
					availableSpace -= (spaceCount * 8);
					availableSpace = Math.Max (0, availableSpace);
					for (int k = i; k < j; k++) {
						if (views [k] is FlexibleSpaceView) {
							views [k].Frame = new RectangleF (0, 0, (int)(availableSpace / spaceCount), 0);
						}
					}
					// Continues past the run; the loop's increment then also skips views[j], which
					// is not a spacer.
					i = j;
				}
			}

			for (int i = 0; i < models.Length; i++) {
				var viewObj = views [i];
				if (viewObj is ProxiedBarSpaceView) {
					// Spacers start 4 points after the previous view's right edge (x = 4 for the
					// first item) and span the bar's full height.
					viewObj.Frame = new RectangleF (4 + (i == 0 ? 0 : views [i - 1].Frame.Right), 
						0, 
						viewObj.Frame.Width, 
						bar.Frame.Height
					);
				}
				models [i].SetFrame (viewObj.Frame.ToRectangleF (), startConstraintUpdatePhase);
				// Models that have no native object yet take the bar's view for that slot.
				models [i].ProxiedObject = models [i].ProxiedObject ?? viewObj;
			}
		}
		
		/// <summary>
		/// A scene without a view controller renders nothing.
		/// </summary>
		static void RenderTheScene (Scene scene, ParseContext context)
		{
			if (scene.ViewController != null)
				RenderTheViewController (scene.ViewController, context);
		}
		
		/// <summary>
		/// Catches everything so one failing controller records its error instead of stopping the
		/// remaining scenes.
		/// </summary>
		static void RenderTheViewController (ProxiedViewController model, ParseContext context)
		{
			try {
				RenderTheViewControllerCore (model, context);
			} catch (Exception ex) {
				model.SetError (ex);
			}
		}

		/// <summary>
		/// Renders one controller: metrics, preflight, forcing its view to load, temporary frame
		/// constraints, tab-bar containment, metrics, a frame refresh, native rendering of the view
		/// tree, another refresh, real constraints, a layout pass, a constraint-phase refresh and
		/// size properties. WatchKit controllers get layout and metrics before preflight; others
		/// get metrics only after the tab bar setup.
		/// </summary>
		static void RenderTheViewControllerCore (ProxiedViewController model, ParseContext context)
		{
			var window = (UIWindow)context.Window;
			var viewController = (UIViewController)model.ProxiedObject;
			
			var metrics = model.SimulatedMetrics;
			
			// Storyboard-calculated metrics replace the model's own whenever a storyboard is
			// present.
			if (context.Storyboard != null)
				metrics = context.Storyboard.CalculateMetrics(model);
			
			if (model.IsWatchKitStoryboard) {
				viewController.View.LayoutIfNeeded ();
				Renderer.ApplyMetrics (metrics, window, model, viewController);
			}
			Renderer.Preflight (model);
			
			// This can throw!
			try {
				// Reading View runs the swizzled loadView, which installs the parsed view or a
				// placeholder, and custom controllers may throw from it.
				GC.KeepAlive (viewController.View);
			} catch (Exception ex) {
				model.SetError (ex);
				// A failed load leaves the controller with a placeholder, and the parsed subviews'
				// native views are moved into it so they still render.
				viewController.View = new PlaceholderView (viewController.GetType ().Name, PlaceholderStyle.ViewController, null, null);
				if (model.View != null) {
					foreach (var child in model.View.Subviews) {
						var view = (UIView)child.ProxiedObject;
						if (view != null) {
							view.RemoveFromSuperview ();
							viewController.View.AddSubview (view);
						}
					}
				}
			}

			if (viewController.View != null) {
				var frame = viewController.View.Frame;
				// Test for a standard view controller being set
				// Fixes a bug with Micro, Small, and tall Small default views
				if (frame.Y == 20) {
					frame.Y = 0;
					frame.Height += 20;
					viewController.View.Frame = frame;
				}
			}
			
			CreateConstraintsForFrame (model);

			// Layout VC
			// Layout root view
			// Layout VC's children
			
			if (viewController is UITabBarController) {
				RefreshFrames (((ProxiedTabBarController)model).TabBar, context, false);
				
				if (context.Storyboard != null) {
					// Only "tab" segues are followed; each destination found in the storyboard
					// becomes a child of the tab bar controller.
					var relativeSegues = model.Segues.Where (s => s.RichKind == "tab");
					foreach (var seg in relativeSegues) {
						var controller = context.Storyboard.FindById (seg.Destination) as ProxiedViewController;
						if (controller != null && controller.ProxiedObject is UIViewController) {
							var vc = (UIViewController)controller.ProxiedObject;
							var ourVc = model.ProxiedObject as UIViewController;
							
							// If the user forced the Root View Controller to this VC
							// Technically it was forced to point to the TabBarController 
							// (which will be in its place).  Instead we want to point it
							// to its current child view controller
							if (window.RootViewController == vc && ourVc != null)
								window.RootViewController = ourVc;
							
							// Needs to respond to containment
							viewController.AddChildViewController (vc);
						}
					}
				}
			}
			
			if (!model.IsWatchKitStoryboard)
				Renderer.ApplyMetrics (metrics, window, model, viewController);

			// Metrics are passed along so the status bar frame is set to match them.
			RefreshFrames (model, context, metrics, false);
			
			// Instantiate Views
			if (model.View != null)
				RecursiveRender (window, model.View);
			
			// This is done manually since WKInterfaceController is not a UIViewController
			var wkInterface = model as ProxiedWKInterfaceController;
			// WatchKit interface controllers keep their subviews on the model rather than under a
			// root view, so they are rendered separately.
			if (wkInterface != null) {
				foreach (var view in wkInterface.Subviews)
					RecursiveRender (window, view);
			}
			
			Renderer.Render (metrics, window, model, viewController);
			
			// Resize Views
			RefreshFrames (model, context, metrics, false);
			
			// Constrain Views
			AttachConstraints (model, context);
			
			// Autoresize constraints need to be put into effect before the Width/Height can be pulled accurately
			viewController.View.SetNeedsLayout ();
			viewController.View.LayoutIfNeeded ();
			
			// The final refresh reads the frames autolayout produced after the forced layout pass.
			RefreshFrames (model, context, metrics, true);
			RefreshSizeProperties (model.View);
		}
		
		/// <summary>
		/// Copies frames for a controller and the bars and items it owns back into the models,
		/// placing each one in scene coordinates. The status bar frame is cleared when the metrics
		/// have no status bar.
		/// </summary>
		static void RefreshFrames (ProxiedViewController model, ParseContext context, SimulatedMetricsContainer metrics, bool startConstraintUpdatePhase)
		{
			if (model == null)
				return;
			
			if (metrics.StatusBar == null) {
				model.StatusBarFrame = RectangleF.Empty;
			} else {
				model.StatusBarFrame = UIApplication.SharedApplication.GetStatusBarFrame ().ToRectangleF ();
			}

			var viewController = (UIViewController)model.ProxiedObject;
			// Layout guide lengths are only read once the controller's view is loaded.
			if (model.LayoutGuides != null && viewController.IsViewLoaded) {
				foreach (var item in model.LayoutGuides) {
					item.Length = ((IUILayoutSupport)item.ProxiedObject).Length;
				}
			}

			if (model.View != null)
				FixFrameRelativeToScene (model.View, (UIView)model.View.ProxiedObject, context, startConstraintUpdatePhase);

			if (model is ProxiedWKInterfaceController) {
				var wkInterface = (ProxiedWKInterfaceController)model;

				var scrollView = wkInterface.NativeScrollView as UIScrollView;
				// WatchKit subviews are shifted down by the scroll view's top content inset, or by
				// 0 without a scroll view.
				var icColumnContentOffset = scrollView != null ? GetScrollViewContentOffset (scrollView) : 0;

				foreach (var view in wkInterface.Subviews) {
					FixFrameRelativeToScene (view, (UIView)view.ProxiedObject, context, startConstraintUpdatePhase, icColumnContentOffset);
				}
			}

			if (model is ProxiedNavigationController) {
				var nc = (ProxiedNavigationController)model;
				var navigationController = (UINavigationController)viewController;
				// Navigation bar and toolbar frames are only refreshed while shown; hidden bars
				// keep their previous model frames.
				if (nc.NavigationBar != null && !nc.NavigationBarHidden) {
					FixFrameRelativeToScene (nc.NavigationBar, navigationController.NavigationBar, context, startConstraintUpdatePhase);
				}
				if (nc.Toolbar != null && !nc.ToolbarHidden) {
					FixFrameRelativeToScene (nc.Toolbar, navigationController.Toolbar, context, startConstraintUpdatePhase);
				}
			}
			
			if (model is ProxiedTabBarController) {
				RefreshFrames (((ProxiedTabBarController)model).TabBar, context, startConstraintUpdatePhase);
			}
			
			if (model.TabBarItem != null && viewController.TabBarController != null) {
				// A tab bar item is positioned against its tab bar controller's tab bar, not
				// against a view of its own.
				FixFrameRelativeToScene (model.TabBarItem, viewController.TabBarController.TabBar, context, startConstraintUpdatePhase);
			}

			if (model.NavigationItem != null && viewController.NavigationController != null) {
				RefreshFrames (model.NavigationItem, context, startConstraintUpdatePhase);
			}

			// The ?? binds after the as cast, so a navigation controller with no parent navigation
			// controller uses its own toolbar.
			var toolbarNavigationController = viewController.NavigationController ?? viewController as UINavigationController;
			if (toolbarNavigationController != null) {
				if (model.ToolbarItems != null && model.ToolbarItems.Count > 0) {
					// The navigation controller's view is laid out first so the toolbar has its
					// final width before items are spread across it.
					toolbarNavigationController.View.LayoutIfNeeded ();
					RefreshFramesForBarSubviews (toolbarNavigationController.Toolbar, model.ToolbarItems.ToArray (), startConstraintUpdatePhase);
					foreach (var item in model.ToolbarItems) {
						FixFrameRelativeToScene (item, toolbarNavigationController.Toolbar, context, startConstraintUpdatePhase);
					}
				}
			}
		}
		
		/// <summary>
		/// Copies one view's native frame into its model and recurses through its subviews. Bar and
		/// tab items use their item views; a navigation item uses its navigation bar. Special
		/// handling covers scroll offsets, table footers, toolbars, segmented controls, static
		/// tables and collection views. contentOffset is the parent scroll view's top inset,
		/// applied to this view's frame.
		/// </summary>
		static void RefreshFrames (ProxiedView view, ParseContext context, bool startConstraintUpdatePhase, float contentOffset = 0)
		{
			UIView obj = null;
			if (view == null)
				return;
			
			if (view.ProxiedObject is UITabBarItem)
				obj = ((UITabBarItem)view.ProxiedObject).GetView ();
			else if (view.ProxiedObject is UINavigationItem && view.Parent is ProxiedNavigationBar)
				obj = (UIView)((ProxiedNavigationBar)view.Parent).ProxiedObject;
			else if (view.ProxiedObject is UIBarButtonItem)
				obj = ((UIBarButtonItem)view.ProxiedObject).GetView ();
			else if (view.ProxiedObject is UIView)
				obj = (UIView)view.ProxiedObject;

			if (obj != null) {
				// Placeholder intrinsic sizes replace only the dimensions the document set. The -1
				// stored for "infinite" matches UIView.NoIntrinsicMetric.
				if (view.HasPlaceholderIntrinsicWidth || view.HasPlaceholderIntrinsicHeight) {
					try {
						var size = obj.IntrinsicContentSize;
						if (view.HasPlaceholderIntrinsicWidth) size.Width = view.PlaceholderIntrinsicSize.Width;
						if (view.HasPlaceholderIntrinsicHeight) size.Height = view.PlaceholderIntrinsicSize.Height;
						
						obj.SetIntrinsicContentSize (size);
					}
					catch (Exception ex) {
						view.SetError (ex);
					}
				}

				view.SetFrame (obj.Frame.ToRectangleF (), startConstraintUpdatePhase);

				// The baseline view is laid out before its frame is read, so BaselineFrame
				// reflects the current layout; failures are recorded on the model.
				if (obj.GetViewForBaselineLayout () != null) {
					try {
						obj.GetViewForBaselineLayout ().LayoutIfNeeded ();
						view.BaselineFrame = obj.GetViewForBaselineLayout ().Frame.ToRectangleF ();
					}
					catch (Exception ex) {
						view.SetError (ex);
					}
				}
			}

			// With an inset of 64, the frame moves down 64 and DocumentFrameDelta records -64, so
			// document coordinates can be recovered.
			if (contentOffset != 0) {
				var frame = view.GetFrame (startConstraintUpdatePhase);
				frame.Offset (0, contentOffset);
				view.SetFrame (frame, startConstraintUpdatePhase);
				view.DocumentFrameDelta = new RectangleF (0, -contentOffset, 0, 0);
			}
			
			if (view is ProxiedTableView) {
				var table = (UITableView)view.ProxiedObject;
				// A placeholder footer is stretched from its top to the table's bottom; a real
				// footer keeps its height and is pinned to the bottom at x = 0.
				if (table.TableFooterView is PlaceholderView) {
					var frame = table.TableFooterView.Frame.ToRectangleF();
					frame = new RectangleF(frame.X, frame.Y, frame.Width, table.Frame.Height - frame.Y);
					table.TableFooterView.Frame = frame;
				}
				else if (table.TableFooterView != null) {
					var frame = table.TableFooterView.Frame;
					frame.X = 0;
					frame.Y = table.Frame.Height - table.TableFooterView.Frame.Height;
					table.TableFooterView.Frame = frame;
				}
			}

			if (view is ProxiedToolbar) {
				RefreshFramesForBarSubviews ((UIToolbar)view.ProxiedObject, view.Subviews, startConstraintUpdatePhase);
			}
			
			if (view is ProxiedSegmentedControl) {
				var segmentedControl = (UISegmentedControl)view.ProxiedObject;
				for (int i = 0; i < view.Subviews.Length; i++) {
					var infoView = segmentedControl.GetInfoViewForSegment (i);
					// Walks up from the segment's info view to the direct child of the control,
					// and makes that container the segment model's native object and frame source.
					var containerView = GetParentUntil (infoView, v => v.Superview == segmentedControl);
					if (containerView != null) {
						view.Subviews[i].ProxiedObject = containerView;
						view.Subviews[i].SetFrame (containerView.Frame.ToRectangleF (), startConstraintUpdatePhase);
					}
				}
			}
			else {
				float subviewContentOffset = 0;
				var scroll = obj as UIScrollView;
				if (scroll != null) {
					// Children of a scroll view are offset by its top inset, and the model's
					// content size is never smaller than its frame.
					subviewContentOffset = GetScrollViewContentOffset (scroll);
					var contentSize = scroll.ContentSize;
					view.ContentSize = new SizeF (Math.Max (view.Frame.Width, contentSize.Width), Math.Max (view.Frame.Height, contentSize.Height));
				}

				foreach (var v in view.Subviews) {
					RefreshFrames (v, context, startConstraintUpdatePhase, subviewContentOffset);
					if (v is ProxiedNavigationItem && view is ProxiedNavigationBar) {
						// A navigation item fills its navigation bar, placed at the bar's origin.
						v.SetFrame (new RectangleF (PointF.Empty, view.GetFrame (startConstraintUpdatePhase).Size), startConstraintUpdatePhase);
					}
					// Children of a bar item are placed at the origin, keeping only their size.
					if (view is ProxiedBarItem) {
						v.SetFrame (new RectangleF (PointF.Empty, v.GetFrame (startConstraintUpdatePhase).Size), startConstraintUpdatePhase);
					}
				}
				
				// TableViews hold one or more Sections, which hold one or more Prototypes
				// We need to collapse the strings down into their visual lengths
				var tableView = view as ProxiedTableView;
				// Prototype tables are skipped. Static tables get section and row frames from the
				// native table, with rows made relative to their section.
				if (tableView != null && !tableView.IsPrototype) {
					var nativeTableView = (UITableView)obj;
					
					int section = 0;
					foreach (var v in tableView.Subviews.OfType<ProxiedTableViewSection>()) {
						var sectionRect = nativeTableView.RectForSection (section).ToRectangleF();
						int row = 0;
						foreach (var p in v.Subviews.OfType<ProxiedTableViewCell>()) {
							var rowRect = nativeTableView.RectForRowAtIndexPath (NSIndexPath.FromItemSection(row, section)).ToRectangleF ();

							// the layout of the rect relative is absolute to the view where the
							// item is being scrolled in only non-constrained documents. By the way
							// Xcode 6 does not support static table views so this code should now
							// never run.

							// For iOS 6 we use the approach of calculating the bottom up rect
							// that Xcode gives us as relative and then drill down relative to each
							// section manually.

							var relativeRowRect = rowRect;
							// With a section at y = 100 and a row at y = 144, the row's frame gets
							// y = 44 and its DocumentFrameDelta gets y = 100.
							relativeRowRect.Y -= sectionRect.Y;

							// Before iOS 7, the first row of a grouped table loses one point of
							// height.
							if (!AtLeastiOS7 && row == 0 && nativeTableView.Style == UITableViewStyle.Grouped) {
								// Grouped views have a 1px cutoff, so we lower it a little
								relativeRowRect.Height--;
							}

							p.DocumentFrameDelta = new RectangleF(0, rowRect.Y - relativeRowRect.Y, 0, 0);
							p.SetFrame (relativeRowRect, startConstraintUpdatePhase);
							row++;
						}
						// Sections are shifted by the table's own top inset after their rows have
						// been placed.
						sectionRect.Y += subviewContentOffset;
						v.SetFrame (sectionRect, startConstraintUpdatePhase);
						section++;
					}
				}
			}
				
			var collectionView = view as ProxiedCollectionView;
			if (collectionView != null) {
				var nativeCollectionView = (UICollectionView)collectionView.ProxiedObject;
				
				// Cells are looked up as items 0..n-1 of section 0, and the header and footer as
				// section 0's supplementary views.
				for (int i = 0; i < collectionView.Cells.Length; i++) {
					var attributes = nativeCollectionView.GetLayoutAttributesForItem (NSIndexPath.FromItemSection (i, 0));
					collectionView.Cells[i].SetFrame (attributes.Frame.ToRectangleF (), startConstraintUpdatePhase);
				}
				if (collectionView.HeaderView != null) {
					var attributes = nativeCollectionView.GetLayoutAttributesForSupplementaryElement (UICollectionElementKindSectionKey.Header, NSIndexPath.FromItemSection (0, 0));
					collectionView.HeaderView.SetFrame (attributes.Frame.ToRectangleF (), startConstraintUpdatePhase);
				}
				if (collectionView.FooterView != null) {
					var attributes = nativeCollectionView.GetLayoutAttributesForSupplementaryElement (UICollectionElementKindSectionKey.Footer, NSIndexPath.FromItemSection (0, 0));
					collectionView.FooterView.SetFrame (attributes.Frame.ToRectangleF (), startConstraintUpdatePhase);
				}
			}
		}
		
		/// <summary>
		/// Only the top content inset is used as a vertical offset; the horizontal inset is
		/// ignored.
		/// </summary>
		static float GetScrollViewContentOffset (UIScrollView scroll) 
		{
			return scroll.ContentInset.Top;
		}
		
		// A magic incantation to make the frames represented in canvas-relative terms by shifting them depending
		// on where they are inside the document.
		static void FixFrameRelativeToScene (ProxiedView model, UIView uiView, ParseContext context, bool startConstraintUpdatePhase, float contentOffset = 0)
		{
			RefreshFrames (model, context, startConstraintUpdatePhase, contentOffset);

			if (model == null || uiView == null)
				return;
			
			float offset = contentOffset;
			var v = uiView;

			while (v != null) {
				// The UIWindow doesn't count as a real parent
				if (!(v is UIWindow))
					offset += v.Frame.Y;
				
				v = v.Superview;
			}

			var frame = model.GetFrame (startConstraintUpdatePhase);
			model.SetFrame (new RectangleF (new PointF (frame.X, offset), frame.Size), startConstraintUpdatePhase);
		}
		
		/// <summary>
		/// Tests the view itself first, then each ancestor, and returns null when the top is
		/// reached with no match.
		/// </summary>
		static UIView GetParentUntil (UIView view, Predicate<UIView> predicate)
		{
			do {
				if (predicate (view))
					return view;
			} while ((view = view.Superview) != null);
			
			return null;
		}
		
		/// <summary>
		/// Records intrinsic size and ambiguous layout variables for the view and all its
		/// descendants; a failure on one view is recorded on it and the walk continues.
		/// </summary>
		static void RefreshSizeProperties (ProxiedView view)
		{
			if (view == null)
				return;
			
			try {
				var obj = view.ProxiedObject as UIView;
				if (obj != null) {
					view.IntrinsicSize = obj.IntrinsicContentSize.ToSizeF ();
					view.MissingConstraintTypes = obj.GetLayoutVariablesWithAmbiguousValue ().ToArray ();
				}
			}
			catch (Exception ex) {
				view.SetError (ex);
			}
			
			if (view.Subviews != null) {
				foreach (var subview in view.Subviews)
					RefreshSizeProperties (subview);
			}
		}
		
		/// <summary>
		/// Item models render through their item views, and a navigation item through its title
		/// view. Null metrics are passed because this is per-view rendering, not controller-level
		/// rendering.
		/// </summary>
		static void RecursiveRender (UIWindow window, ProxiedView view)
		{
			var proxiedObject = view.ProxiedObject;
			
			if (proxiedObject is UIBarButtonItem)
				proxiedObject = ((UIBarButtonItem)proxiedObject).GetView ();
			else if (proxiedObject is UINavigationItem)
				proxiedObject = ((UINavigationItem)proxiedObject).GetTitleView ();
			else if (proxiedObject is UITabBarItem)
				proxiedObject = ((UITabBarItem)proxiedObject).GetView ();
			
			Renderer.Render (null, window, view, proxiedObject);

			foreach (var subview in view.Subviews)
				RecursiveRender (window, subview);
		}

		/// <summary>
		/// The view reference is taken before the base parse, then alpha and opaque are set from
		/// their attributes, defaulting to 1 and true. Views listed in ViewsToHide are made fully
		/// transparent. Views marked hidden stay visible at half alpha, so a hidden view with alpha
		/// 0.8 is drawn at 0.4 on the canvas. Custom runtime attributes are applied to every
		/// object, not only views.
		/// </summary>
		protected override void ParseElementsAndAttributes (ParseContext context, object result)
		{
			var objectAsView = result as UIView;
			base.ParseElementsAndAttributes (context, result);
			if (objectAsView != null) {
				objectAsView.Alpha = context.AsXElement.AttributeOrDefault ("alpha", 1.0f);
				objectAsView.Opaque = context.AsXElement.AttributeOrDefault ("opaque", true);
				if (context.ViewsToHide.Contains (context.ModelObject.Id))
					objectAsView.Alpha = 0;

				var hiddenAttribute = context.AsXElement.Attribute ("hidden");
				if (hiddenAttribute != null) {
					objectAsView.Hidden = TypeParser.ParseBool (hiddenAttribute);
					if (objectAsView.Hidden) {
						objectAsView.Hidden = false;
						objectAsView.Alpha *= .5f;
					}
				}
			}

			ParseCustomProperties (context, result);
		}
		
		/// <summary>
		/// Applies userDefinedRuntimeAttributes. Each key path must be layer.cornerRadius on a
		/// view, or the selector or name of an [Export] property of the object. Values are
		/// booleans, images looked up by name, a raw value string, or a nested value element parsed
		/// with ParseCore. Each attribute's failure is logged and recorded on the model, and the
		/// next attribute is still applied.
		/// </summary>
		void ParseCustomProperties (ParseContext context, object result)
		{
			var userDefinedElement = context.AsXElement.Element ("userDefinedRuntimeAttributes");
			if (userDefinedElement != null) {
				// build a map of all of the properties and the exports
				var props = new Dictionary<string, PropertyInfo> ();
				foreach (var prop in result.GetType().GetProperties()) {
					// Only public properties are mapped; a later property exported under the same
					// selector replaces an earlier one.
					foreach (ExportAttribute export in prop.GetCustomAttributes (typeof (ExportAttribute), true))
						props [export.Selector ?? prop.Name] = prop;
				}
				
				foreach (var custom in userDefinedElement.Elements ("userDefinedRuntimeAttribute")) {
					PropertyInfo property = null;
					var keyPath = custom.AttributeOrDefault ("keyPath", null);
					var nativeView = result as UIView;
					
					// && binds before ||, so for layer.cornerRadius on a view TryGetValue is never
					// called and property stays null; the corner-radius branch below handles that
					// case before the null check.
					if (!string.IsNullOrEmpty (keyPath) && (keyPath == "layer.cornerRadius" && nativeView != null || props.TryGetValue (keyPath, out property))) {
						try {
							object val = null;

							switch (custom.AttributeOrDefault ("type", null)) {
							case "boolean":
								val = TypeParser.ParseBool (custom.Attribute ("value"));
								break;
							case "image":
								var name = custom.AttributeOrDefault ("value", null);
								if (!string.IsNullOrEmpty (name))
									val = ((SessionController)context.Controller).ImageResources.GetImage (name);
								break;
							default:
								val = custom.AttributeOrDefault ("value", null);
								// convert subelement tags to object representation
								if (val == null) {
									var element = custom.ElementByKey ("value", null);
									// An attribute with neither a value attribute nor a value
									// element is skipped.
									if (element == null)
										continue;
									
									val = ParseCore (new ParseContext (context, element, null, null));
								}
								break;
							}

							if (keyPath == "layer.cornerRadius" && nativeView != null) {
								nativeView.Layer.CornerRadius = (float)ChangeType (val, typeof (float));
								continue;
							}
							
							if (property == null) continue;
							LoggingService.LogInfo ("Setting custom property `{0}' to `{1}'", keyPath, val);
							
							// Enum properties are set through Enum.ToObject; other mismatched
							// values go through ChangeType, so "12" becomes 12 for an int
							// property.
							if (property.PropertyType.IsEnum) {
								val = Enum.ToObject (property.PropertyType, val);
								property.SetValue (result, val, null);
							}
							else {
								if (val != null && !property.PropertyType.IsAssignableFrom (val.GetType ())) {
									val = ChangeType (val, property.PropertyType);
								}
								property.SetValue (result, val, null);
							}
						} catch (Exception ex) {
							LoggingService.LogError ("Exception setting custom property:", ex);
							context.ModelObject.SetError (ex);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Appends each fragment element to the attributed string. Its attributes come from child
		/// elements keyed by their key attribute, each parsed and wrapped as an NSObject. Content
		/// comes from the content attribute, else a child element keyed "content", else the empty
		/// string.
		/// </summary>
		protected virtual bool ParseElement (NSMutableAttributedString value, ParseContext context)
		{
			if (context.LocalName == "fragment") {
				var xml = context.AsXElement;
				
				var attributes = new NSMutableDictionary ();
				if (xml.Element ("attributes") != null) {
					var attributesXml = xml.Element ("attributes").Elements ();
					foreach (var xmlAttr in attributesXml) {
						attributes [xmlAttr.Attribute ("key").Value] = NSObject.FromObject (base.ParseCore (new ParseContext (context, xmlAttr, null)));
					}
				}
				
				var content = xml.AttributeOrDefault ("content", null);
				if (string.IsNullOrEmpty (content)) {
					var contentEl = xml.ElementByKey ("content", null);
					if (contentEl != null)
						content = contentEl.Value;
				}
		
				value.Append (new NSAttributedString (content ?? "", attributes));
				return true;
			}
		
			return false;
		}
		
		/// <summary>
		/// Tab stops come from every child element, each of which must parse to an NSTextTab.
		/// lineBreakMode is converted from its paragraph-style spelling.
		/// </summary>
		protected virtual bool ParseElement (NSMutableParagraphStyle value, ParseContext context)
		{
			if (context.LocalName == "tabStops") {
				var list = new List<NSTextTab>();
				foreach (var child in context.AsXElement.Elements ()) {
					var subContext = new ParseContext (context, child, null, null);
					list.Add ((NSTextTab)base.ParseCore (subContext));
				}
				
				value.TabStops = list.ToArray ();
				return true;
			}
			
			if (context.AttributeName == "lineBreakMode") {
				value.LineBreakMode = context.AsXAttribute.Value.LineBreakEnumFromParagraphStyle();
				return true;
			}
		
			return false;
		}
		
		/// <summary>
		/// The animating attribute is consumed either way, but only a true value starts the
		/// animation.
		/// </summary>
		protected virtual bool ParseElement (UIActivityIndicatorView view, ParseContext context)
		{
			if (context.LocalName == "animating") {
				if (TypeParser.ParseBool (context.AsXAttribute))
					view.StartAnimating ();
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Placeholders only let connections, constraints and frame through; every other element is
		/// reported as handled, so properties of the replaced type never reach the placeholder.
		/// </summary>
		protected virtual bool ParseElement (PlaceholderView view, ParseContext context)
		{
			if (context.LocalName == "connections" || 
			    context.LocalName == "constraints" || 
			    context.ElementKey == "frame")
				return false;
			
			return true;
		}

		/// <summary>
		/// The reference-date interval is consumed without being applied.
		/// </summary>
		protected virtual bool ParseElement (NSDate date, ParseContext context) 
		{
			if (context.LocalName == "timeIntervalSinceReferenceDate")
				return true;
			
			return false;
		}

		/// <summary>
		/// Every element of a time zone is reported as handled.
		/// </summary>
		protected virtual bool ParseElement (NSTimeZone timezone, ParseContext context)
		{
			return true;
		}
		
		protected virtual bool ParseElement (NSLocale locale, ParseContext context)
		{
			if (context.LocalName == "localeIdentifier")
				return true;
			return false;
		}
		#endregion
		
		#region IOSParserImplementation
		/// <summary>
		/// Registers named images from resources with their declared size, so ImageResources can
		/// look them up by name later, and stores the storyboard's global tint color. Other
		/// elements return the base result.
		/// </summary>
		protected override bool ParseElement (Storyboard sb, ParseContext context)
		{
			// Global resources
			var found = base.ParseElement (sb, context);
			
			if (context.LocalName == "resources") {
				foreach (var image in context.AsXElement.Elements ("image")) {
					if (image.Attribute ("name") != null) {
						var width = XLinqExtensions.AttributeOrDefault (image, "width", null).ToDesignerFloat ();
						var height = XLinqExtensions.AttributeOrDefault (image, "height", null).ToDesignerFloat ();
						((SessionController)context.Controller).ImageResources.RegisterResource (image.Attribute ("name").Value, new SizeF (width, height));
					}
				}
			}
			else if (context.LocalName == "color" && context.ElementKey == "tintColor") {
				sb.GlobalTintColor = TypeParser.ParseColor (context);
			}
			else
				return found;
			
			return true;
		}

		/// <summary>
		/// Runs only after the base has parsed the item's models, then pushes the parsed bar button
		/// items or title view onto the native navigation item. The plural forms are matched as
		/// elements and the singular forms by element key.
		/// </summary>
		protected override bool ParseElement (ProxiedNavigationItem model, ParseContext context)
		{
			if (base.ParseElement (model, context)) {
                var nativeItem = (UINavigationItem)model.ProxiedObject;
                if (context.ElementKey == "leftBarButtonItem" || (context.AsXElement != null && context.LocalName == "leftBarButtonItems")) {
                    nativeItem.SetLeftBarButtonItems (model.LeftBarButtonItems.Select(t => (UIBarButtonItem)t.ProxiedObject).ToArray (), false);
				} else if (context.ElementKey == "rightBarButtonItem" || (context.AsXElement != null && context.LocalName == "rightBarButtonItems")) {
					nativeItem.SetRightBarButtonItems (model.RightBarButtonItems.Select(t => (UIBarButtonItem)t.ProxiedObject).ToArray (), false);
				} else if (context.ElementKey == "titleView"){
					nativeItem.TitleView = (UIView)model.TitleView.ProxiedObject;
				}

				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// items is applied from the already parsed subview models. A titleTextAttributes element
		/// that parses to null leaves the bar's current attributes in place.
		/// </summary>
		protected override bool ParseElement (ProxiedNavigationBar model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			
			var navigationBar = (UINavigationBar)model.ProxiedObject;
			if (context.LocalName == "items") {
				navigationBar.SetItems (model.Subviews.Select (s => (UINavigationItem)s.ProxiedObject).ToArray (), false);
			} else if (context.ElementKey == "titleTextAttributes") {
				var subContext = context.CreateSubcontext ();
				var titleTextAttributes = (UIStringAttributes)base.ParseCore (subContext);
				if (titleTextAttributes != null)
					navigationBar.TitleTextAttributes = titleTextAttributes;
			}
			else
				return found;
			
			return true;
		}

		/// <summary>
		/// The base result is returned even after setting items, unlike the other bar overloads,
		/// which return true for the elements they handle.
		/// </summary>
		protected override bool ParseElement (ProxiedTabBar model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			
			var tabBar = (UITabBar)model.ProxiedObject;
			if (context.LocalName == "items") {
				tabBar.SetItems (model.Subviews.Select (s => (UITabBarItem)s.ProxiedObject).ToArray (), false);
			}
			
			return found;
		}

		/// <summary>
		/// Navigation bar and toolbar elements are parsed into the bars the navigation controller
		/// already owns instead of new instances, and their models are recorded on the controller
		/// model. navigationBarHidden is stored on both the native controller and the model;
		/// toolbarHidden only on the native controller.
		/// </summary>
		protected override bool ParseElement (ProxiedNavigationController model, ParseContext context)
		{
			var navigationController = (UINavigationController)model.ProxiedObject;
			if (context.ElementKey == "navigationBar") {
				var navigationBarContext = context.CreateSubcontext ();
				var navigationBar = navigationController.NavigationBar;
				ParseCore (navigationBarContext, navigationBar, null);
				model.NavigationBar = (ProxiedNavigationBar)navigationBarContext.ModelObject;
				return true;
			}
			
			if (context.ElementKey == "toolbar") {
				var toolbarContext = context.CreateSubcontext ();
				var toolbar = navigationController.Toolbar;
				ParseCore (toolbarContext, toolbar, null);
				model.Toolbar = (ProxiedToolbar)toolbarContext.ModelObject;
				return true;
			}

			if (context.AttributeName == "navigationBarHidden") {
				navigationController.NavigationBarHidden = model.NavigationBarHidden = TypeParser.ParseBool (context);
				return true;
			}
			
			if (context.AttributeName == "toolbarHidden") {
				navigationController.ToolbarHidden = TypeParser.ParseBool (context);
				return true;
			}
			
			return base.ParseElement (model, context);
		}
		
		/// <summary>
		/// Scope titles are the text values of the child elements, in document order.
		/// </summary>
		protected override bool ParseElement (ProxiedSearchBar model, ParseContext context)
		{
			var searchBar = (UISearchBar)model.ProxiedObject;
			
			if (context.LocalName == "scopeButtonTitles") {
				var titles = new List<string> ();
				foreach (var button in context.AsXElement.Elements ()) {
					titles.Add (button.Value);
				}
				
				searchBar.ScopeButtonTitles = titles.ToArray ();
				return true;
			}
			
			return base.ParseElement (model, context);
		}

		protected override bool ParseElement (ProxiedTextView model, ParseContext context)
		{
			var textView = (UITextView)model.ProxiedObject;
			
			if (context.ElementKey == "fontDescription") {
				textView.Font = (UIFont)base.ParseCore (context.CreateSubcontext ());
				return true;
			}
			
			return base.ParseElement (model, context);
		}
		
		/// <summary>
		/// Builds the designer table source. dataMode installs a fresh DesignTableViewSource.
		/// prototypes add one section with a blank title holding every prototype cell. sections add
		/// a section per section model with its header and footer titles. A row height of -1 means
		/// no custom height. The source is read on entry, so prototypes and sections rely on
		/// tableView.Source already being a DesignTableViewSource.
		/// </summary>
		protected override bool ParseElement (ProxiedTableView model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			var tableView = (UITableView)model.ProxiedObject;
			var source = (DesignTableViewSource)tableView.Source;
			
			if (context.ElementKey == "tableHeaderView") {
				tableView.TableHeaderView = (UIView)model.TableHeaderView.ProxiedObject;
			} else if (context.ElementKey == "tableFooterView") {
				tableView.TableFooterView = (UIView)model.TableFooterView.ProxiedObject;
			} else if (context.LocalName == "dataMode") {
				tableView.Source = new DesignTableViewSource ();
			} else if (context.LocalName == "prototypes") {
				source.SectionNames.Add (Tuple.Create ("     ", (string)null));
				var cells = new List<UITableViewCell> ();
				
				foreach (var child in model.Subviews.OfType<ProxiedTableViewCell>()) {
					var cell = (UITableViewCell)child.ProxiedObject;
					cells.Add (cell);
					if (child.RowHeight != -1) {
						source.CustomRowHeight [cell] = child.RowHeight;
					}
				}
				
				source.Sections.Add (cells);
				
				tableView.ReloadData ();
			} else if (context.LocalName == "sections") {
				foreach (var section in model.Subviews.OfType<ProxiedTableViewSection>()) {
					source.SectionNames.Add (Tuple.Create (section.HeaderTitle, section.FooterTitle));
					var cells = new List<UITableViewCell> ();

					foreach (var child in section.Subviews.Cast<ProxiedTableViewCell>()) {
						var cell = (UITableViewCell)child.ProxiedObject;
						cells.Add (cell);
						if (child.RowHeight != -1) {
							source.CustomRowHeight [cell] = child.RowHeight;
						}
					}
					
					source.Sections.Add (cells);
				}

				tableView.ReloadData ();
				tableView.LayoutIfNeeded ();
				// After reload and layout, each section model captures the native header and
				// footer views UIKit created for its index.
				for (var i = 0; i < model.Subviews.Length; i++) {
					var section = model.Subviews [i] as ProxiedTableViewSection;
					if (section != null) {
						section.ProxiedHeaderView = tableView.GetHeaderView (i);
						section.ProxiedFooterView = tableView.GetFooterView (i);
					}
				}
			} else
				return found;

			return true;
		}
		
		/// <summary>
		/// contentView is parsed into the cell's existing content view, and its models become the
		/// cell's subviews. textLabel, detailTextLabel and imageView attributes register the cell's
		/// built-in subviews in the cache under the attribute's value, so outlets and constraints
		/// that use those ids resolve to them.
		/// </summary>
		protected override bool ParseElement (ProxiedTableViewCell model, ParseContext context)
		{
			var cell = (UITableViewCell)model.ProxiedObject;
			if (context.ElementKey == "contentView") {
				var subContext = context.CreateSubcontext ();
				ParseCore (subContext, cell.ContentView, null);
				model.SetSubviews ((ProxiedView)subContext.ModelObject);
				return true;
			}
			
			var found = base.ParseElement (model, context);
			
			if (context.LocalName == "hidesAccessoryWhenEditing") {
				cell.SetHidesAccessoryWhenEditing (TypeParser.ParseBool (context.AsXAttribute));
			} else if (context.AttributeName == "textLabel") {
				context.Cache [context.AsXAttribute.Value] = cell.TextLabel;
			} else if (context.AttributeName == "detailTextLabel") {
				context.Cache [context.AsXAttribute.Value] = cell.DetailTextLabel;
			} else if (context.AttributeName == "imageView") {
				context.Cache [context.AsXAttribute.Value] = cell.ImageView;
			} else if (context.LocalName == "style") {
				// We handle this in ParsePrototypes
			} else
				return found;

			return true;
		}
		
		/// <summary>
		/// The tab bar is parsed into the controller's own tab bar, and its model is stored on the
		/// controller model.
		/// </summary>
		protected override bool ParseElement (ProxiedTabBarController model, ParseContext context)
		{
			var controller = (UITabBarController)model.ProxiedObject;
			if (context.LocalName == "tabBar") {
				var subContext = context.CreateSubcontext ();
				ParseCore (subContext, controller.TabBar, null);
				
				((ProxiedTabBarController)context.ModelObject).TabBar = (ProxiedView)subContext.ModelObject;
				return true;
			}
			
			return base.ParseElement (model, context);
		}
		
		/// <summary>
		/// Prototype cells and section header and footer views are built only to learn their type,
		/// which is registered for reuse under its reuseIdentifier or the source's default id when
		/// blank.
		/// </summary>
		protected override bool ParseElement (ProxiedCollectionView model, ParseContext context)
		{
			var found = base.ParseElement (model, context);			
			
			var collectionView = (UICollectionView)model.ProxiedObject;
			if (context.LocalName == "cells") {
				foreach (var cell in context.AsXElement.Elements ()) {
					var subContext = new ParseContext (context, cell, null);
					ProxiedException error;
					var type = this.InstantiateNativeObject (subContext, out error).GetType ();
					var reuseIdentifier = cell.AttributeOrDefault ("reuseIdentifier", null);
					collectionView.RegisterClassForCell (type, (NSString)(string.IsNullOrWhiteSpace(reuseIdentifier) ? DesignCollectionViewSource.DefaultCellId : reuseIdentifier));
				}
				
				return true;
			} else if (context.ElementKey == "backgroundView") {
				collectionView.BackgroundView = (UIView)model.BackgroundView.ProxiedObject;
				return true;
			} else if (context.ElementKey == "sectionHeaderView") {
				ProxiedException error;
				var type = this.InstantiateNativeObject (context, out error).GetType ();
				var reuseIdentifier = context.AsXElement.AttributeOrDefault ("reuseIdentifier", null);
				collectionView.RegisterClassForSupplementaryView (type, UICollectionElementKindSection.Header, (NSString)(string.IsNullOrWhiteSpace(reuseIdentifier) ? DesignCollectionViewSource.DefaultHeaderId : reuseIdentifier));
				return true;
			}else if (context.ElementKey == "sectionFooterView") {
				ProxiedException error;
				var type = this.InstantiateNativeObject (context, out error).GetType ();
				var reuseIdentifier = context.AsXElement.AttributeOrDefault ("reuseIdentifier", null);
				collectionView.RegisterClassForSupplementaryView (type, UICollectionElementKindSection.Footer, (NSString)(string.IsNullOrWhiteSpace(reuseIdentifier) ? DesignCollectionViewSource.DefaultFooterId : reuseIdentifier));
				return true;
			}
			
			return found;
		}

		/// <summary>
		/// Content-view children are added to the cell's existing content view from the already
		/// parsed subview models.
		/// </summary>
		protected override bool ParseElement (ProxiedCollectionViewCell model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			
			var cell = (UICollectionViewCell)model.ProxiedObject;
			if (context.ElementKey == "contentView")
				cell.ContentView.AddSubviews (model.Subviews.Select (s => (UIView)s.ProxiedObject).ToArray ());
			else
				return found;
			
			return true;
		}
		
		protected override bool ParseElement (ProxiedToolbar model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			
			var toolbar = (UIToolbar)model.ProxiedObject;
			if (context.LocalName == "items")
				toolbar.SetItems (model.Subviews.Select (s => (UIBarButtonItem)s.ProxiedObject).ToArray (), false);
			else
				return found;
			
			return true;
		}
		
		/// <summary>
		/// navigationItem is parsed into the controller's own item. tabBarItem is copied onto the
		/// controller. toolbarItems is consumed and laid out later from the model in RefreshFrames.
		/// A view element becomes the view the swizzled loadView installs. A popover content size
		/// is applied only when given as a size value; any other form is logged and reported
		/// unhandled.
		/// </summary>
		protected override bool ParseElement (ProxiedViewController model, ParseContext context)
		{
			var controller = (UIViewController)model.ProxiedObject;
			if (context.LocalName == "navigationItem") {
				var subContext = context.CreateSubcontext ();
				ParseCore (subContext, controller.NavigationItem, null);
				
				model.NavigationItem = (ProxiedNavigationItem)subContext.ModelObject;
				return true;
			}

			var found = base.ParseElement (model, context);

			if (context.ElementKey == "tabBarItem") {
				controller.TabBarItem = (UITabBarItem)model.TabBarItem.ProxiedObject;
			} else if (context.LocalName == "toolbarItems") {
				return true;
			} else if (context.ElementKey == "view") {
				SwizzledViews [controller] = (UIView)model.View.ProxiedObject;
			} else if (context.ElementKey == "contentSizeForViewInPopover") {
				if (context.LocalName == "value" && context.AsXElement.AttributeOrDefault ("type", null) == "size") {
					controller.ContentSizeForViewInPopover = new SizeF (context.AsXElement.AttributeOrDefault ("width", 0f), context.AsXElement.AttributeOrDefault ("height", 0f));
				}
				else {
					LoggingService.LogError (string.Format("Could not parse property 'contentSizeForViewInPopover' with value '{0}'", context.AsXElement.ToString ()));
					return false;
				}
			} else
				return found;
			
			return true;
		}
		
		/// <summary>
		/// These three page-controller attributes are consumed without being applied.
		/// </summary>
		protected override bool ParseElement (ProxiedPageViewController model, ParseContext context)
		{
			switch (context.AttributeName) {
			case "transitionStyle":
			case "navigationOrientation":
			case "spineLocation":
				return true;
			default:
				return base.ParseElement (model, context);
			}
		}
		
		/// <summary>
		/// Segments are inserted in model order with their title, or their image, which falls back
		/// to a 40x40 drawn placeholder when it cannot be found. Optional width and content offset
		/// follow. The selection is read from the control's own element after all segments exist.
		/// </summary>
		protected override bool ParseElement (ProxiedSegmentedControl model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			
			var segmentedControl = (UISegmentedControl)model.ProxiedObject;
			var imageManager = ((SessionController)context.Controller).ImageResources;
			if (context.LocalName == "segments") {
				for (int i = 0; i < model.Subviews.Length; i++) {
					var segInfo = (Segment)model.Subviews[i];
					
					// Insert a temporary title or image.  This will be replaced later
					if (string.IsNullOrEmpty (segInfo.Image)) {
						segmentedControl.InsertSegment (segInfo.Title, i, false);
					} else {
						var image = imageManager.GetImage (segInfo.Image) ?? ImageResourceManager.DrawPlaceholder (new SizeF (40, 40));
						segmentedControl.InsertSegment (image, i, false);
					}
					
					float width;
					var widthStr = segInfo.Element.AttributeOrDefault ("width", null);
					if (!string.IsNullOrEmpty (widthStr) && widthStr.ToDesignerFloatIfPossible (out width)) {
						segmentedControl.SetWidth (width, i);
					}

					var valueEl = segInfo.Element.ElementByKey ("contentOffset", null);
					if (valueEl != null) {
						segmentedControl.SetContentOffset (new SizeF (valueEl.AttributeOrDefault ("width", "0").ToDesignerFloat (), valueEl.AttributeOrDefault ("height", "0").ToDesignerFloat ()), i);
					}
				}
	
				var selectedSegment = context.XObject.Parent.AttributeOrDefault ("selectedSegmentIndex", null);
				if (selectedSegment != null) {
					segmentedControl.SelectedSegment = int.Parse (selectedSegment);
				}
			} else
				return found;
			
			return true;
		}
		
		/// <summary>
		/// hidesWhenStopped is consumed without being applied.
		/// </summary>
		protected override bool ParseElement (ProxiedActivityIndicatorView model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			
			if (context.AttributeName == "hidesWhenStopped")
				return true;
			return found;
		}
		
		/// <summary>
		/// Each state element is parsed, given the control state from its key attribute, and
		/// applied to the button; buttonType is consumed because it was used when the button was
		/// created.
		/// </summary>
		protected override bool ParseElement (ProxiedButton model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			
			var button = (UIButton)model.ProxiedObject;
			if (context.LocalName == "state") {
				var state = base.ParseCore (context) as State;
				state.ControlState = ServerTypeSystem.XmlToEnum<UIControlState> (context.AsXElement.AttributeOrDefault ("key", null));
				state.ApplyTo (button);
			} else if (context.LocalName == "buttonType") {
				// Buttons are strange because they must be created with a specific button type
				return true;
			} else
				return found;
			
			return true;
		}
		
		/// <summary>
		/// Ordinary views add all subview objects at once. A stack view model adds each as an
		/// arranged subview, and adds none if the native view is not a UIStackView.
		/// </summary>
		void AddSubview (UIView view, ProxiedView model)
		{
			// Stack views do NOT add their children automatically
			if (!(model is ProxiedStackView)) {
				view.AddSubviews (model.Subviews.Select (s => (UIView)s.ProxiedObject).ToArray ());
				return;
			}

			var stackView = view as UIStackView;

			if (stackView != null) {
				// Views often fail rendering if subviews are passed in that are already in a different superview
				foreach (var v in model.Subviews.Select (s => (UIView)s.ProxiedObject))
					stackView.AddArrangedSubview (v);
			}
		}
		
		/// <summary>
		/// Handles view properties once the base has run. Subviews are attached.
		/// translatesAutoresizingMaskIntoConstraints is set only where allowed, with failures
		/// logged as warnings. The frame is read from the view's element, plus the legacy inset.
		/// Hugging and compression-resistance priorities are parsed as integers. "infinite"
		/// placeholder intrinsic dimensions become -1.
		/// </summary>
		protected override bool ParseElement (ProxiedView model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			
			var nativeObject = (model.ProxiedObject as UIView);
			if (nativeObject == null)
				return found;
			
			if (context.LocalName == "subviews") {
				AddSubview (nativeObject, model);
			} else if (context.LocalName == "translatesAutoresizingMaskIntoConstraints") {
				var tamic = TypeParser.ParseBool (context);
				try {
					if (ProxiedView.CanSetTranslatesAutoresizingMaskIntoConstraints (context.ParentModel, model)) {
						// Set the proxied object
						nativeObject.TranslatesAutoresizingMaskIntoConstraints = tamic;
					}
				}
				catch (Exception ex) {
					LoggingService.LogWarning ("Failed to set TranslatesAutoresizingMaskIntoConstraints to '{0}': {1}", tamic, ex);
				}
			} else if (context.ElementKey == "frame") {
				// The context is the frame element itself, so the rect is read from its parent,
				// the view's element.
				var rootElement = context.AsXElement.Parent;

				var r = rootElement.GetRect ("frame");

				if (r == null)
					return found;

				var frame = r.Value;
				
				// Set the model
				model.SetFrame (frame);
				
				if (NativeExtensions.ApplicationUsesLegacyUI) {
					// Adjust the location on the screen
					var inset = rootElement.GetInset ("insetFor6xAndEarlier");
					// Inside a variation, the inset falls back to the one on the variation's
					// parent element.
					if (inset == null && rootElement.Name.LocalName == "variation")
						inset = rootElement.Parent.GetInset ("insetFor6xAndEarlier");
					
					// Frame (10, 20, 100, 44) with inset (0, -20, 0, 20) becomes (10, 0, 100, 64),
					// and DocumentFrameDelta records (0, 20, 0, -20).
					if (inset != null) {
						frame.X += inset.Value.X;
						frame.Y += inset.Value.Y;
						frame.Width += inset.Value.Width;
						frame.Height += inset.Value.Height;
						
						model.DocumentFrameDelta = new RectangleF (-inset.Value.X, -inset.Value.Y, -inset.Value.Width, -inset.Value.Height);
					}
				}

				// autoresizingMask is handled in subclasses (ProxiedSearchBar, and
				// ProxiedBarItem) and initially specifies what frames they start at until
				// other layout constraints are handled
				if (model is ProxiedBar && ((ProxiedBar)model).IsOwnedByController) {
					model.SetFrame (frame, false);
				} else {
					nativeObject.Frame = frame;
				}
			} else if (context.ElementKey == "insetFor6xAndEarlier") {
				// Handled above as part of <frame>
				return true;
			} else if (context.AttributeName == "horizontalHuggingPriority") {
				nativeObject.SetContentHuggingPriority (int.Parse (context.AsXAttribute.Value), UILayoutConstraintAxis.Horizontal);
			} else if (context.AttributeName == "verticalHuggingPriority") {
				nativeObject.SetContentHuggingPriority (int.Parse (context.AsXAttribute.Value), UILayoutConstraintAxis.Vertical);
			} else if (context.AttributeName == "horizontalCompressionResistancePriority") {
				nativeObject.SetContentCompressionResistancePriority (int.Parse (context.AsXAttribute.Value), UILayoutConstraintAxis.Horizontal);
			} else if (context.AttributeName == "verticalCompressionResistancePriority") {
				nativeObject.SetContentCompressionResistancePriority (int.Parse (context.AsXAttribute.Value), UILayoutConstraintAxis.Vertical);
			} else if (context.AttributeName == "placeholderIntrinsicWidth") {
				var size = model.PlaceholderIntrinsicSize;
				size.Width = StringComparer.Ordinal.Equals (context.AsXAttribute.Value, "infinite") ? -1 : context.AsXAttribute.Value.ToDesignerFloat ();
				model.PlaceholderIntrinsicSize = size;
			} else if (context.AttributeName == "placeholderIntrinsicHeight") {
				var size = model.PlaceholderIntrinsicSize;
				size.Height = StringComparer.Ordinal.Equals (context.AsXAttribute.Value, "infinite") ? -1 : context.AsXAttribute.Value.ToDesignerFloat ();
				model.PlaceholderIntrinsicSize = size;
			} else
				return found;
			
			return true;
		}

		/// <summary>
		/// On iOS 7 and later the date element is consumed, so it is not applied, unless
		/// useCurrentDate was NO. Otherwise it is left to normal parsing only for pickers not in
		/// countdown mode. DontUseCurrentDate is read as it stands when the date element is
		/// reached.
		/// </summary>
		protected override bool ParseElement (ProxiedDatePicker model, ParseContext context)
		{
			var found = base.ParseElement (model, context);

			var datePicker = model.ProxiedObject as UIDatePicker;
			// iOS6 will show the current date if date is not explicitly set.
			// iOS7 might show the current date when it shouldn't so the "useCurrentDate" is introduced in iOS7
			if (context.ElementKey == "date") {
				// Show current date only in ios7 if useCurrentDate is true.
				if (ServerParser.AtLeastiOS7 && !model.DontUseCurrentDate) return true;
				if (datePicker != null && datePicker.Mode != UIDatePickerMode.CountDownTimer) return false;
				return true;
			}
			// set useCurrentDate property to false
			else if (context.AttributeName == "useCurrentDate") {
				model.DontUseCurrentDate = context.AsXAttribute.Value == "NO";
				return true;
			}
			return found;
		}

		/// <summary>
		/// The custom view is the first parsed subview. width is taken from the model's frame width
		/// rather than from the attribute's text.
		/// </summary>
		protected override bool ParseElement (ProxiedBarButtonItem model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			
			var item = (UIBarButtonItem)model.ProxiedObject;
			if (context.ElementKey == "customView") {
				item.CustomView = (UIView)model.Subviews[0].ProxiedObject;
			} else if (context.AttributeName == "width") {
				item.Width = model.Frame.Width;
			} else
				return found;
			
			return true;
		}
		
		protected override bool ParseElement (ProxiedTapGestureRecognizer model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			var tapGesture = (UITapGestureRecognizer)model.ProxiedObject;
			
			// allowedPressTypes is consumed without being applied, for both tap and long-press
			// recognizers.
			if (context.ElementKey == "allowedPressTypes") {
				return true;
			}
			
			return found;
		}
		
		protected override bool ParseElement (ProxiedLongPressGestureRecognizer model, ParseContext context)
		{
			var found = base.ParseElement (model, context);
			var longPressGesture = (UILongPressGestureRecognizer)model.ProxiedObject;
			
			if (context.ElementKey == "allowedPressTypes") {
				return true;
			}
			
			return found;
		}
		
		// Bar buttons are constantly missing their frame, so we need to fallback to 0
		protected virtual bool ParseElement (ProxiedBar model, ParseContext context)
		{
			// The autoresizing mask of controller-owned bars is consumed, so it cannot shrink the
			// bar's frame to zero.
			if (context.ElementKey == "autoresizingMask" && model.IsOwnedByController) {
				// iOS 7 uses the frame + the autoresizingMask, they still have a path
				// of getting the default size of the bar button item in Xcode 6 however
				// because it sets it manually to 0. Frames of 0 mess up the layout however
				// so we ignore it.
				return true;
			}
			
			return false;
		}
		
		protected override bool ShouldSkip (object model, ParseContext context)
		{
			// UIEdgeInsets values are always skipped, before the base parser's own checks.
			if (model is UIEdgeInsets) {
				return true;
			}
			
			return base.ShouldSkip (model, context);
		}
		#endregion
	}
}
