/*
 * Extension methods that reach UIKit and Objective-C runtime features the managed bindings do not
 * expose. Most helpers send a message by selector handle, using the cached Class and Selector
 * objects declared at the top. A few change behaviour at run time: SetIntrinsicContentSize stores
 * a size on the view as an associated object and swaps the class's intrinsicContentSize
 * implementation once per class. The Swizzle methods look up a Method and pass it to SwizzleCore,
 * which pins a wrapper delegate and keeps the previous implementation so the replacement can fall
 * back to it. The geometry helpers at the end are pure value conversions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using MonoTouch.UIKit;
using TouchUnit.Bindings;

namespace MonoTouch.Design {
    public static class NativeExtensions {
        /// <summary>
        /// Returns a pointer to a screen snapshot image; CaptureScreenImage wraps it as a managed
        /// UIImage.
        /// </summary>
        [DllImport ("/System/Library/Frameworks/UIKit.framework/UIKit", EntryPoint="_UICreateScreenUIImage")]
        static extern IntPtr _UICreateScreenUIImage ();

        /// <summary>
        /// The numeric values go unchanged to objc_setAssociatedObject; the member names say
        /// whether the associated value is assigned, retained or copied.
        /// </summary>
        public enum ObjcAssociationPolicy : int {
                Assign = 0,
                RetainNonatomic = 0x01,
                CopyNonatomic = 0x03,
                Retain = 0x301,
                Copy = 0x303,
        }

        /// <summary>
        /// Attaches value to obj under key; both SetAssociatedObject and SetIntrinsicContentSize
        /// store through this.
        /// </summary>
        [DllImport(LIB_OBJC, EntryPoint="objc_setAssociatedObject")]
        static extern void objc_setAssociatedObject (IntPtr obj, IntPtr key, IntPtr value, ObjcAssociationPolicy policy);

        /// <summary>
        /// The intrinsicContentSize replacement calls this directly, with the receiver pointer the
        /// runtime hands it, because no managed wrapper is available at that point.
        /// </summary>
        [DllImport(LIB_OBJC, EntryPoint="objc_getAssociatedObject")]
        static extern IntPtr objc_getAssociatedObject (IntPtr obj, IntPtr key);

        /// <summary>
        /// These overloads share one native entry point and differ only in how the new and the
        /// previous implementation are marshaled. The typed delegate overloads let SwizzleCore get
        /// the old implementation back as a callable delegate.
        /// </summary>
        [DllImport(LIB_OBJC, EntryPoint="method_setImplementation")]
        static extern IntPtr method_setImplementation (IntPtr method, IntPtr imp);

        [DllImport(LIB_OBJC, EntryPoint="method_setImplementation")]
        static extern IMP0 method_setImplementation (IntPtr method, IMP0 imp);

        [DllImport(LIB_OBJC, EntryPoint="method_setImplementation")]
        static extern IMP0CGSize method_setImplementation (IntPtr method, IMP0CGSize imp);

        [DllImport(LIB_OBJC, EntryPoint="method_setImplementation")]
        static extern IMP1 method_setImplementation (IntPtr method, IMP1 imp);

        [DllImport(LIB_OBJC, EntryPoint="method_setImplementation")]
        static extern IMP3 method_setImplementation (IntPtr method, IMP3 imp);

        /// <summary>
        /// RemoveOverride uses this to copy an ancestor's implementation.
        /// </summary>
        [DllImport(LIB_OBJC, EntryPoint="method_getImplementation")]
        static extern IntPtr method_getImplementation (IntPtr method);

        /// <summary>
        /// Returns zero when the class has no such class method; the Swizzle methods turn that into
        /// false.
        /// </summary>
        [DllImport(LIB_OBJC, EntryPoint="class_getClassMethod")]
        static extern IntPtr class_getClassMethod (IntPtr aClass, IntPtr aSelector);

        /// <summary>
        /// The lookup also searches superclasses, so the Method found may belong to an ancestor
        /// class.
        /// </summary>
        [DllImport(LIB_OBJC, EntryPoint="class_getInstanceMethod")]
        static extern IntPtr class_getInstanceMethod (IntPtr aClass, IntPtr aSelector);

        /// <summary>
        /// Framework paths for dlopen; within these extensions only GraphicsServicesFramework is
        /// opened, in the ApplicationUsesLegacyUI setter.
        /// </summary>
        public const string GraphicsServicesFramework = "/System/Library/PrivateFrameworks/GraphicsServices.framework/GraphicsServices";
        public const string PepperUIFramework = "/System/Library/PrivateFrameworks/PepperUICore.framework/PepperUICore";
        public const string SockPuppetGizmoFramework = "/System/Library/PrivateFrameworks/SockPuppetGizmo.framework/SockPuppetGizmo";
        /// <summary>
        /// Every runtime DllImport above binds against this library.
        /// </summary>
        private const string LIB_OBJC = "/usr/lib/libobjc.dylib";

        /// <summary>
        /// Any NSObject can act as the target of InvokeOnMainThread; SafeInvokeOnMainThread reuses
        /// this one instance.
        /// </summary>
        private static readonly NSObject invoker = new NSObject ();
        /// <summary>
        /// Class handles are looked up by name once and reused for class-level messages.
        /// </summary>
        private static readonly Class uiColor = new Class ("UIColor");
        private static readonly Class uiTableViewCell = new Class ("UITableViewCell");
        private static readonly Class uiWindow = new Class ("UIWindow");
        /// <summary>
        /// Starts true on systems older than 7.0; the ApplicationUsesLegacyUI setter can change it
        /// later.
        /// </summary>
        private static bool useLegacyUI = !UIDevice.CurrentDevice.CheckSystemVersion (7, 0);
        /// <summary>
        /// Holds the handles of classes whose intrinsicContentSize is already replaced. Swizzling
        /// the same class again would wrap the wrapper, so each call would pass through the
        /// replacement twice.
        /// </summary>
        private static HashSet<IntPtr> swizzledClasses = new HashSet<IntPtr> ();

        /// <summary>
        /// Selectors are registered once and then passed by Handle to the message helpers; a
        /// trailing colon marks each argument the message takes.
        /// </summary>
        public static class Selectors 
        {
                public static readonly Selector alloc = new Selector ("alloc");
                public static readonly Selector init = new Selector ("init");
                public static readonly Selector @class = new Selector ("class");
                public static readonly Selector release = new Selector ("release");
                public static readonly Selector style = new Selector ("style");
                public static readonly Selector view = new Selector ("view");
                public static readonly Selector _frameOfBarButtonItem = new Selector ("_frameOfBarButtonItem:");
                public static readonly Selector _titleView = new Selector ("_titleView");
                public static readonly Selector initWithFrameReuseIdentifier = new Selector ("initWithFrame:reuseIdentifier:");
                public static readonly Selector hidesAccessoryWhenEditing = new Selector ("hidesAccessoryWhenEditing");
                public static readonly Selector setHidesAccessoryWhenEditing = new Selector ("setHidesAccessoryWhenEditing:");
                public static readonly Selector _systemColorName = new Selector ("_systemColorName");
                public static readonly Selector statusBarWindow = new Selector ("statusBarWindow");
                public static readonly Selector setOrientationAnimated = new Selector ("setOrientation:animated:");
                public static readonly Selector respondsToSelector = new Selector ("respondsToSelector:");
                public static readonly Selector instancesRespondToSelector = new Selector ("instancesRespondToSelector:");
                public static readonly Selector infoViewForSegment = new Selector ("infoViewForSegment:");
                public static readonly Selector buttonWithType = new Selector ("buttonWithType:");
                public static readonly Selector intrinsicContentSize = new Selector ("intrinsicContentSize");
                public static readonly Selector _layoutVariablesWithAmbiguousValue = new Selector ("_layoutVariablesWithAmbiguousValue");
                public static readonly Selector nsli_minXVariable = new Selector ("nsli_minXVariable");
                public static readonly Selector nsli_minYVariable = new Selector ("nsli_minYVariable");
                public static readonly Selector nsli_boundsWidthVariable = new Selector ("nsli_boundsWidthVariable");
                public static readonly Selector nsli_boundsHeightVariable = new Selector ("nsli_boundsHeightVariable");
                public static readonly Selector allWindowsIncludingInternalWindowsOnlyVisibleWindows = new Selector ("allWindowsIncludingInternalWindows:onlyVisibleWindows:");
        }

        /// <summary>
        /// The setter returns early when the value is unchanged. Otherwise it registers the
        /// defaults key, calls the native setter when it can be found, and updates the cached flag
        /// last. The flag changes even when the library or symbol is missing.
        /// </summary>
        public static bool ApplicationUsesLegacyUI
        {
                get { return useLegacyUI; }
                set {
                        if (useLegacyUI == value)
                                return;

                        // RegisterDefaults writes only to the registration domain, so a value the
                        // app stored for the same key in its own defaults still wins.
                        var dict = NSDictionary.FromObjectAndKey (NSNumber.FromBoolean (value), new NSString ("UIUseLegacyUI"));
                        NSUserDefaults.StandardUserDefaults.RegisterDefaults (dict);

                        // change to whatever the new setting is
                        var graphicsServices = Dlfcn.dlopen (GraphicsServicesFramework, 0);
                        // dlopen and dlsym return zero on failure, and in that case the native
                        // call is skipped without any error.
                        if (graphicsServices != IntPtr.Zero) {
                            var setUsesLegacyUI = Dlfcn.dlsym (graphicsServices, "GSApplicationSetUsesLegacyUI");
                            if (setUsesLegacyUI != IntPtr.Zero)
                                Marshal.GetDelegateForFunctionPointer<GSApplicationSetUsesLegacyUI> (setUsesLegacyUI) (value);
                            // intentionally not closing it
                        }

                        // LayoutGuideWrapper reads this flag in its constructor, so guides created
                        // before a change keep the kind they were built with.
                        useLegacyUI = value;
                }
        }

        /// <summary>
        /// The Bool marshaling passes the flag to native code as a 4-byte integer.
        /// </summary>
        delegate void GSApplicationSetUsesLegacyUI ([MarshalAs(UnmanagedType.Bool)] bool value);

        /// <summary>
        /// Compares the full assembly display name exactly, so any other name, version, culture or
        /// public key token returns false. The last comparison accepts the same name without a
        /// public key token.
        /// </summary>
        public static bool IsDeclaredInMonoTouch (this Type type)
        {
                return type.Assembly.FullName == "monotouch, Version=0.0.0.0, Culture=neutral, PublicKeyToken=84e04ff9cfb79065"
                    || type.Assembly.FullName == "Xamarin.iOS, Version=0.0.0.0, Culture=neutral, PublicKeyToken=84e04ff9cfb79065"
                    || type.Assembly.FullName == "Xamarin.TVOS, Version=0.0.0.0, Culture=neutral, PublicKeyToken=84e04ff9cfb79065"
                    // the unsigned stand-in binding of stubs/monotouch
                    || type.Assembly.FullName == "monotouch, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null";
        }

        /// <summary>
        /// Decided by the declaring type, so an inherited member reports the assembly of the type
        /// that declares it, not the type it was reached through.
        /// </summary>
        public static bool IsDeclaredInMonoTouch (this MemberInfo member)
        {
                return member.DeclaringType.IsDeclaredInMonoTouch ();
        }

        /// <summary>
        /// Sends alloc and then init, and returns the raw pointer without a managed wrapper. Under
        /// Objective-C naming rules the caller owns this reference.
        /// </summary>
        public static IntPtr AllocInit (this Class klass)
        {
                return klass.Handle.IntPtr_objc_msgSend (Selectors.alloc.Handle).IntPtr_objc_msgSend (Selectors.init.Handle);
        }

        /// <summary>
        /// Class message; the enum is cast to int and sent as a native integer. The returned
        /// pointer is not wrapped.
        /// </summary>
        public static IntPtr ButtonWithType (this Class klass, UIButtonType type)
        {
                return klass.Handle.IntPtr_objc_msgSend_nint (Selectors.buttonWithType.Handle, (int) type);
        }

        /// <summary>
        /// Asks the object itself through the class message, so the result is its runtime class,
        /// which can differ from the managed type.
        /// </summary>
        public static Class GetNativeClass (this INativeObject obj)
        {
                return new Class (obj.Handle.IntPtr_objc_msgSend (Selectors.@class.Handle));
        }

        /// <summary>
        /// Asks the class whether its instances respond, not whether the class object responds.
        /// </summary>
        public static bool InstancesRespondTo (this Class klass, Selector sel)
        {
                return klass.InstancesRespondTo (sel.Handle);
        }

        public static bool InstancesRespondTo (this Class klass, IntPtr sel)
        {
                return klass.Handle.bool_objc_msgSend_IntPtr (Selectors.instancesRespondToSelector.Handle, sel);
        }

        public static bool RespondsToSelector (this INativeObject obj, Selector sel)
        {
                return obj.RespondsToSelector (sel.Handle);
        }

        /// <summary>
        /// When obj is a Class this asks about class methods, which is how GetSystemColor tests
        /// UIColor.
        /// </summary>
        public static bool RespondsToSelector (this INativeObject obj, IntPtr sel)
        {
                return obj.Handle.bool_objc_msgSend_IntPtr (Selectors.respondsToSelector.Handle, sel);
        }

        /// <summary>
        /// Compiles the expression on every call, then runs it only if the object responds to the
        /// selector the called method exports.
        /// </summary>
        public static void InvokeIfSupported<TObj> (this TObj obj, Expression<Action<TObj>> lambda) where TObj : INativeObject
        {
                if (obj.Supports (lambda))
                        (lambda.Compile ())(obj);
        }

        /// <summary>
        /// Returns the default when the object does not respond, without compiling the lambda.
        /// </summary>
        public static TResult InvokeIfSupported<TObj, TResult> (this TObj obj, Expression<Func<TObj, TResult>> lambda, TResult @default = default (TResult)) where TObj : INativeObject
        {
                if (obj.Supports (lambda))
                        return (lambda.Compile ())(obj);
                return @default;
        }

        /// <summary>
        /// The lambda body must be a direct method call. For example o =&gt; o.SetNeedsLayout ()
        /// passes, but o =&gt; o.Frame is a member access and throws NotSupportedException with the
        /// message "MemberAccess". Export is searched on inherited declarations too, and the
        /// selector falls back to the method name when the attribute names none.
        /// </summary>
        static bool Supports (this INativeObject obj, LambdaExpression lambda)
        {
                var body = lambda.Body as MethodCallExpression;

                if (body == null)
                        throw new NotSupportedException (lambda.Body.NodeType.ToString ());

                var attr = Attribute.GetCustomAttribute (body.Method, typeof (ExportAttribute), true) as ExportAttribute;

                if (attr == null)
                        throw new ArgumentException ("Member is not exported to ObjC");

                Selector sel = new Selector (attr.Selector ?? body.Method.Name);

                return obj.RespondsToSelector (sel);
        }

        public static bool IsSupported (this PropertyInfo prop)
        {
                return prop.IsAvailableOnHostPlatform ();
        }

        /// <summary>
        /// Split view controllers are decided by device instead of availability attributes: they
        /// are supported on iPad, or on any device from 8.0 on.
        /// </summary>
        public static bool IsSupported (this Type type)
        {
                var device = UIDevice.CurrentDevice;

                if (typeof (UISplitViewController).IsAssignableFrom (type))
                        return device.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad || device.CheckSystemVersion (8, 0);

                return type.IsAvailableOnHostPlatform ();
        }

        public static void DrawStringExtension (this NSString str, PointF location, UIFont font)
        {
                str.DrawString (location, font);
        }

        #pragma warning disable 618, 612
        public static SizeF GetStringSize (this NSString str, UIFont font)
        {
                return str.StringSize (font);
        }

        public static SizeF GetStringSize (this NSString str, UIFont font, SizeF constrainedToSize)
        {
                return str.StringSize (font, constrainedToSize);
        }
        #pragma warning restore 618, 612

        /// <summary>
        /// Moves the value stored under oldKey to newKey and removes oldKey; an existing value
        /// under newKey is overwritten. For example {"a":1} with Replace("a","b") gives {"b":1}. If
        /// oldKey is absent, newKey gets defaultValue, or stays unchanged when no default is given.
        /// </summary>
        public static void Replace (this NSMutableDictionary dict, string oldKey, string newKey, NSObject defaultValue = null)
        {
                var oldKeyNS = new NSString (oldKey);
                var newKeyNS = new NSString (newKey);

                if (dict.ContainsKey (oldKeyNS)) {
                        dict [newKeyNS] = dict [oldKeyNS];
                        dict.Remove (oldKeyNS);
                } else if (defaultValue != null)
                        dict [newKeyNS] = defaultValue;
        }

        /// <summary>
        /// Treats the string as the name of a UIColor class method, such as "redColor", and sends
        /// it only if UIColor responds. Unknown names return null instead of sending an
        /// unrecognized message.
        /// </summary>
        public static UIColor GetSystemColor (this string name)
        {
                var sel = Selector.GetHandle (name);

                if (uiColor.RespondsToSelector (sel))
                        return Runtime.GetNSObject<UIColor> (uiColor.Handle.IntPtr_objc_msgSend (sel));

                return null;
        }

        /// <summary>
        /// Private getter; returns null when it yields nil, and otherwise the description of the
        /// returned object.
        /// </summary>
        public static string GetSystemColorName (this UIColor color)
        {
                var value = Runtime.GetNSObject (color.Handle.IntPtr_objc_msgSend (Selectors._systemColorName.Handle));
                return value == null ? null : value.ToString ();
        }

        /// <summary>
        /// Items are used in order as red, green, blue and alpha.
        /// </summary>
        public static UIColor ToUIColor (this Tuple<float, float, float, float> color)
        {
                return new UIColor (color.Item1, color.Item2, color.Item3, color.Item4);
        }

        /// <summary>
        /// First builds an opaque color from the RGB components, then makes a copy with Item4 as
        /// the alpha.
        /// </summary>
        public static CGColor ToCGColor (this Tuple<float, float, float, float> color)
        {
                var values = new float[] { color.Item1, color.Item2, color.Item3, 1.0f };
                var opaqueColor = new CGColor (CGColorSpace.CreateGenericRgb (), values);
                return new CGColor (opaqueColor, color.Item4);
        }

        /// <summary>
        /// True only for RGB and monochrome color spaces; every other model, such as pattern or
        /// indexed, returns false.
        /// </summary>
        public static bool CanGetRGBA (this UIColor color)
        {
                var model = color.CGColor.ColorSpace.Model;

                return model == CGColorSpaceModel.RGB || model == CGColorSpaceModel.Monochrome;
        }

        /// <summary>
        /// alloc and initWithFrame:reuseIdentifier: are sent directly, and a null identifier is
        /// passed as nil. The managed wrapper is created before the release below, while the object
        /// is still alive.
        /// </summary>
        public static UITableViewCell UITableViewCellWithFrameReuseIdentifier (RectangleF frame, string reuseIdentifier)
        {
                var ptr = uiTableViewCell.Handle.IntPtr_objc_msgSend (Selectors.alloc.Handle)
                                                      .IntPtr_objc_msgSend_CGRect_IntPtr (Selectors.initWithFrameReuseIdentifier.Handle, frame,
                                                                                          reuseIdentifier == null ? IntPtr.Zero : new NSString (reuseIdentifier).Handle);
                var value = Runtime.GetNSObject<UITableViewCell> (ptr);

                // we need to do a release on the copy we got from ObjC
                ptr.void_objc_msgSend (Selectors.release.Handle);

                return value;
        }

        /// <summary>
        /// The style is read as a native int and cast to the enum.
        /// </summary>
        public static UITableViewCellStyle GetCellStyle (this UITableViewCell cell)
        {
                return (UITableViewCellStyle) cell.Handle.int_objc_msgSend (Selectors.style.Handle);
        }

        public static bool GetHidesAccessoryWhenEditing (this UITableViewCell cell)
        {
                return cell.Handle.bool_objc_msgSend (Selectors.hidesAccessoryWhenEditing.Handle);
        }

        public static void SetHidesAccessoryWhenEditing (this UITableViewCell cell, bool value)
        {
                cell.Handle.void_objc_msgSend_bool (Selectors.setHidesAccessoryWhenEditing.Handle, value);
        }

        /// <summary>
        /// Private getter; yields null when the result is nil or is not a view.
        /// </summary>
        public static UIView GetInfoViewForSegment (this UISegmentedControl control, int index)
        {
                return Runtime.GetNSObject (control.Handle.IntPtr_objc_msgSend_int (Selectors.infoViewForSegment.Handle, index)) as UIView;
        }

        /// <summary>
        /// A rectangle return needs the struct-return send variant, which writes the result into
        /// frame.
        /// </summary>
        public static RectangleF GetFrameOfBarButtonItem (this UIToolbar bar, UIBarButtonItem item)
        {
                RectangleF frame;
                MessagingCompat.CGRect_objc_msgSend_stret_IntPtr (out frame, bar.Handle, Selectors._frameOfBarButtonItem.Handle, item.Handle);
                return frame;
        }

        /// <summary>
        /// Asks the UIWindow class for all windows, internal ones included, limited to visible
        /// windows when onlyVisible is set. The NSArray is copied into a managed array in the same
        /// order.
        /// </summary>
        public static UIWindow[] GetAllWindows (bool onlyVisible)
        {
                var windowsHandle = uiWindow.Handle.IntPtr_objc_msgSend_bool_bool (Selectors.allWindowsIncludingInternalWindowsOnlyVisibleWindows.Handle, true, onlyVisible);
                var windows = Runtime.GetNSObject (windowsHandle) as NSArray;

                var result = new UIWindow [windows.Count];

                for (int i = 0; i < result.Length; i++)
                    result [i] = windows.GetItem<UIWindow> (i);

                return result;
        }

        public static RectangleF GetStatusBarFrame (this UIApplication app)
        {
                return app.StatusBarFrame;
        }

        /// <summary>
        /// Tests respondsToSelector first, so the private message is never sent where it does not
        /// exist. Both a missing selector and a nil result give null.
        /// </summary>
        public static UIWindow GetStatusBarWindow (this UIApplication app)
        {
                if (!app.Handle.bool_objc_msgSend_IntPtr (Selectors.respondsToSelector.Handle, Selectors.statusBarWindow.Handle))
                        return null;

                var value = app.Handle.IntPtr_objc_msgSend (Selectors.statusBarWindow.Handle);
                return value == IntPtr.Zero ? null : Runtime.GetNSObject (value) as UIWindow;
        }

        /// <summary>
        /// Hides the time and battery-percent items by walking a fixed class path below the status
        /// bar window. A missing window or path step makes that call do nothing.
        /// </summary>
        public static void TryHideStatusBarViews (this UIApplication app)
        {
                TryHideView (app, "UIStatusBar", "UIStatusBarForegroundView", "UIStatusBarTimeItemView");
                TryHideView (app, "UIStatusBar", "UIStatusBarForegroundView", "UIStatusBarBatteryPercentItemView");
        }

        private static void TryHideView (this UIApplication app, params string[] hierarchy)
        {
                var window = app.GetStatusBarWindow ();

                if (window == null)
                        return;

                var view = window.FindSubview (hierarchy);

                if (view != null)
                        view.Hidden = true;
        }

        public static UIImage CaptureScreenImage ()
        {
                return Runtime.GetNSObject<UIImage> (_UICreateScreenUIImage ());
        }

        /// <summary>
        /// Private setter; the orientation is sent as an int.
        /// </summary>
        public static void SetOrientation (this UIDevice device, UIDeviceOrientation orientation, bool animated)
        {
                device.Handle.void_objc_msgSend_int_bool (Selectors.setOrientationAnimated.Handle, (int) orientation, animated);
        }

        public static UIView GetViewForBaselineLayout (this UIView view)
        {
            // Uses ViewForFirstBaselineLayout when AtLeastiOS9 is set, and the older property
            // otherwise.
            return ServerParser.AtLeastiOS9 ? view.ViewForFirstBaselineLayout : view.ViewForBaselineLayout;
        }

        /// <summary>
        /// Each class name matches one level deeper. For example ("UIStatusBar",
        /// "UIStatusBarForegroundView") first finds a direct subview described as
        /// "&lt;UIStatusBar:..." and then looks for the second name among that subview's children.
        /// An empty list returns view itself.
        /// </summary>
        public static UIView FindSubview (this UIView view, params string[] classNames)
        {
                return FindSubview (view, ((IEnumerable<string>) classNames).GetEnumerator ());
        }

        /// <summary>
        /// One enumerator is shared across the recursion, so each level consumes exactly one name.
        /// </summary>
        private static UIView FindSubview (UIView view, IEnumerator<string> classNames)
        {
                if (!classNames.MoveNext ())
                        return view;

                // Matching relies on the default description prefix "<ClassName:". Only the first
                // matching subview at each level is followed; if it lacks the deeper path, the
                // result is null even when a later sibling has it.
                foreach (var subview in view.Subviews)
                        if (subview.ToString ().StartsWith ("<" + classNames.Current + ":", StringComparison.InvariantCulture))
                                return FindSubview (subview, classNames);

                return null;
        }

        /// <summary>
        /// Starts with view itself and walks up through superviews. The result is null when no
        /// ancestor's description matches.
        /// </summary>
        public static UIView FindSuperview (this UIView view, string className)
        {
                while (view != null && !view.ToString ().StartsWith ("<" + className + ":", StringComparison.InvariantCulture))
                        view = view.Superview;

                return view;
        }

        /// <summary>
        /// second takes first's frame and is appended to first's superview, so it sits on top of
        /// the sibling order, before first is removed. When first has no superview, only the frame
        /// is copied.
        /// </summary>
        public static UIView ReplaceWith (this UIView first, UIView second)
        {
                second.Frame = first.Frame;

                if (first.Superview != null) {
                        first.Superview.AddSubview (second);
                        first.RemoveFromSuperview ();
                }

                return second;
        }

        /// <summary>
        /// The selector's handle serves only as a unique key for the associated object.
        /// </summary>
        private static Selector _swizzledIntrinsicContentSize = new Selector ("_swizzledIntrinsicContentSize");

        /// <summary>
        /// The size is stored on this view, and the class's intrinsicContentSize is replaced the
        /// first time any of its views calls this. The replacement looks for the stored size on
        /// each receiver.
        /// </summary>
        public static void SetIntrinsicContentSize (this UIView view, SizeF size)
        {
                var value = NSValue.FromCGSize (size);
                view.SetAssociatedObject (_swizzledIntrinsicContentSize.Handle, value, ObjcAssociationPolicy.RetainNonatomic);

                var klass = view.Class;

                if (swizzledClasses.Add (klass.Handle))
                        klass.SwizzleInstanceMethod (Selectors.intrinsicContentSize.Handle, new ReplacementMethod0CGSize ((original, id, sel) => {
                                var handle = objc_getAssociatedObject (id, _swizzledIntrinsicContentSize.Handle);
                                // Returns the stored size when the receiver has an NSValue under
                                // the key, and otherwise calls the previous implementation. Other
                                // views of the same class keep their normal size.
                                return (Runtime.GetNSObject (handle) as NSValue)?.CGSizeValue ?? original (id, sel);
                        }));

                // Makes layout ask for the size again, so the new value takes effect.
                view.InvalidateIntrinsicContentSize ();
        }

        /// <summary>
        /// An iterator, so nothing is sent and no warning is logged until the result is enumerated.
        /// It maps the private ambiguous-variable list onto flags by comparing pointer identity.
        /// </summary>
        public static IEnumerable<ConstraintTypeFlags> GetLayoutVariablesWithAmbiguousValue (this UIView view)
        {
            var variables = view.RespondsToSelector (Selectors._layoutVariablesWithAmbiguousValue) ? Runtime.GetNSObject<NSArray> (view.Handle.IntPtr_objc_msgSend (Selectors._layoutVariablesWithAmbiguousValue.Handle)) : null;

            if (variables == null) {
                    LoggingService.LogWarning ("Could not get layout variables with ambiguous values");
                    yield break;
            }

            // A handle that could not be read is zero, and NSArray elements are never nil, so a
            // missing handle matches nothing.
            var minXHandle = view.GetLayoutVariableHandle (Selectors.nsli_minXVariable);
            var minYHandle = view.GetLayoutVariableHandle (Selectors.nsli_minYVariable);
            var widthHandle = view.GetLayoutVariableHandle (Selectors.nsli_boundsWidthVariable);
            var heightHandle = view.GetLayoutVariableHandle (Selectors.nsli_boundsHeightVariable);

            // Variables that match none of the four handles are logged at info level and skipped,
            // not yielded.
            for (uint i = 0; i < variables.Count; i++) {
                    var value = variables.ValueAt (i);

                    if (value == minXHandle)
                            yield return ConstraintTypeFlags.Left;
                    else if (value == minYHandle)
                            yield return ConstraintTypeFlags.Top;
                    else if (value == widthHandle)
                            yield return ConstraintTypeFlags.Width;
                    else if (value == heightHandle)
                            yield return ConstraintTypeFlags.Height;
                    else
                            LoggingService.LogInfo ("Unknown layout variable: {0}", Runtime.GetNSObject (value)?.Description ?? "<Unknown>");
            }
        }

        private static IntPtr GetLayoutVariableHandle (this UIView view, Selector sel)
        {
                // Zero when the view does not respond to the selector or the message returns nil.
                var native = view.RespondsToSelector (sel) ? view.Handle.IntPtr_objc_msgSend (sel.Handle) : IntPtr.Zero;

                if (native == IntPtr.Zero)
                    LoggingService.LogWarning ("Could not get layout variable: {0}", sel.Name);

                return native;
        }

        public static UIImage ToImage (this Stream stream)
        {
                // The whole stream is read into NSData, and the data is disposed once the image
                // has been loaded.
                using (var data = NSData.FromStream (stream))
                        return UIImage.LoadFromData (data);
        }

        public static UIView GetTitleView (this UINavigationItem item)
        {
            // Private getters here and below; they yield null when the result is nil or not a
            // view.
            return Runtime.GetNSObject (item.Handle.IntPtr_objc_msgSend (Selectors._titleView.Handle)) as UIView;
        }

        public static UIView GetView (this UITabBarItem item)
        {
            return Runtime.GetNSObject (item.Handle.IntPtr_objc_msgSend (Selectors.view.Handle)) as UIView;
        }

        public static UIView GetView (this UIBarButtonItem item)
        {
            return Runtime.GetNSObject (item.Handle.IntPtr_objc_msgSend (Selectors.view.Handle)) as UIView;
        }

        /// <summary>
        /// type must be "top" or "bottom"; any other value throws NotSupportedException when the
        /// wrapper is constructed.
        /// </summary>
        public static IUILayoutSupport CreateLayoutGuide (this UIViewController vc, string type)
        {
            return new LayoutGuideWrapper (vc, type);
        }

        /// <summary>
        /// Exactly one of the two lazy fields is set. Outside legacy UI, native defers to the
        /// controller's guide. In legacy mode, view builds a zero-size placeholder that is added to
        /// the controller's view when first accessed.
        /// </summary>
        private class LayoutGuideWrapper : IUILayoutSupport {
            Lazy<UIView> view;
            Lazy<IUILayoutSupport> native;

            public LayoutGuideWrapper (UIViewController vc, string type)
            {
                switch (type) {
                case "top":
                        if (!ApplicationUsesLegacyUI)
                                native = new Lazy<IUILayoutSupport> (() => vc.TopLayoutGuide);
                        else
                                view = new Lazy<UIView> (() => {
                                        // The flexible right and bottom margins keep the top
                                        // placeholder at the origin as the parent resizes.
                                        var result = new UIView (new RectangleF (0, 0, 0, 0)) {
                                                AutoresizingMask = UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleBottomMargin,
                                                TranslatesAutoresizingMaskIntoConstraints = true
                                        };

                                        vc.View.AddSubview (result);
                                        return result;
                                });
                        break;
                case "bottom":
                        if (!ApplicationUsesLegacyUI)
                                native = new Lazy<IUILayoutSupport> (() => vc.BottomLayoutGuide);
                        else
                                view = new Lazy<UIView> (() => {
                                        // Starts at the parent's current bottom edge; the flexible
                                        // top margin keeps it there when the height changes.
                                        var result = new UIView (new RectangleF (0, vc.View.Bounds.Height, 0, 0)) {
                                                AutoresizingMask = UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleTopMargin,
                                                TranslatesAutoresizingMaskIntoConstraints = true
                                        };

                                        vc.View.AddSubview (result);
                                        return result;
                                });
                        break;
                default:
                        throw new NotSupportedException ("Layout guide type: " + type);
                }
            }

            public float Length
            {
                // In legacy mode the length is always 0.
                get { return native == null ? 0 : native.Value.Length; }
            }

            public IntPtr Handle
            {
                // Reading Handle forces the lazy value. In legacy mode the first read adds the
                // placeholder, which also loads vc.View if it has not been loaded yet.
                get { return view == null ? native.Value.Handle : view.Value.Handle; }
            }

            /// <summary>
            /// Does nothing, so a placeholder that was added stays in the controller's view.
            /// </summary>
            public void Dispose ()
            {
            }
        }

        /// <summary>
        /// InvokeOnMainThread waits until the action has run, so any exception is captured there
        /// and thrown again on the calling thread.
        /// </summary>
        public static void SafeInvokeOnMainThread (Action action)
        {
            Exception ex = null;

            invoker.InvokeOnMainThread (() => {
                try {
                    action ();
                } catch (Exception exception){
                    ex = exception;
                }
            });

            if (ex != null)
                throw ex;
        }

        /// <summary>
        /// These three return field-by-field copies of the value.
        /// </summary>
        public static PointF ToPointF (this PointF point)
        {
                return new PointF (point.X, point.Y);
        }

        public static SizeF ToSizeF (this SizeF size)
        {
                return new SizeF (size.Width, size.Height);
        }

        public static RectangleF ToRectangleF (this RectangleF rect)
        {
                return new RectangleF (rect.X, rect.Y, rect.Width, rect.Height);
        }

        public static PointF Round (this PointF point)
        {
                // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
                return new PointF ((float) Math.Round (point.X), (float) Math.Round (point.Y));
        }

        public static SizeF Round (this SizeF size)
        {
                return new SizeF ((float) Math.Round (size.Width), (float) Math.Round (size.Height));
        }

        public static RectangleF Round (this RectangleF rect)
        {
                // Location and size are rounded separately; for example (0.6, 0.4, 10.5, 11.5)
                // gives (1, 0, 10, 12).
                return new RectangleF (rect.Location.Round (), rect.Size.Round ());
        }

        public static RectangleF Inset (this RectangleF rect, float dx, float dy)
        {
                // Shrinks by dx and dy on every side: (0, 0, 100, 50).Inset (10, 5) gives (10, 5,
                // 80, 40). Negative amounts grow the rectangle.
                return new RectangleF (rect.X + dx, rect.Y + dy, rect.Width - dx * 2, rect.Height - dy * 2);
        }

        public static SizeF RoundToMultiples (this SizeF size, float value)
        {
                // Floors each side down to a multiple of value: (103, 47) with 8 gives 12 * 8 = 96
                // and 5 * 8 = 40.
                return new SizeF ((float) Math.Floor (size.Width / value) * value, (float) Math.Floor (size.Height / value) * value);
        }

        public static void SetAssociatedObject (this NSObject obj, IntPtr key, NSObject value, ObjcAssociationPolicy policy = ObjcAssociationPolicy.RetainNonatomic)
        {
                // The policy decides how the runtime holds the value after this call; with Assign
                // it is not retained.
                objc_setAssociatedObject (obj.Handle, key, value.Handle, policy);
                // Keeps the managed wrapper alive until the native call has used its handle.
                GC.KeepAlive (value);
        }

        public static NSObject GetAssociatedObject (this NSObject obj, IntPtr key)
        {
                // Returns null when nothing is stored under key.
                return Runtime.GetNSObject (objc_getAssociatedObject (obj.Handle, key));
        }

        /// <summary>
        /// Points the type's own instance method at the implementation of the nearest ancestor
        /// declared in the binding assemblies. For example MyButton : CustomButton : UIButton gets
        /// UIButton's implementation. The managed and native hierarchies are walked one step at a
        /// time together.
        /// </summary>
        public static void RemoveOverride (this Type type, Selector sel)
        {
            var klass = new Class (type);
            var method = class_getInstanceMethod (klass.Handle, sel.Handle);

            // Throws when the class has no such method, not even an inherited one.
            if (method == IntPtr.Zero)
                throw new MissingMethodException (string.Format ("Class '{0}' doesn't have instance method '{1}'", klass.Name, sel.Name));

            // The loop runs at least once, so even a type declared in the binding assemblies moves
            // to its base type.
            do {
                    type = type.BaseType;
                    klass = new Class (klass.SuperClass);
            } while (!type.IsDeclaredInMonoTouch ());

            var originalMethod = class_getInstanceMethod (klass.Handle, sel.Handle);

            // Returns without changes when the ancestor lacks the method, or when the lookup found
            // the same Method, meaning nothing was overridden.
            if (originalMethod == IntPtr.Zero || originalMethod == method)
                return;

            method_setImplementation (method, method_getImplementation (originalMethod));
        }

        /// <summary>
        /// Each Swizzle overload returns false without changes when the lookup finds nothing, and
        /// otherwise hands the Method to the SwizzleCore overload with the matching signature.
        /// </summary>
        public static bool SwizzleClassMethod (this Class klass, IntPtr sel, ReplacementMethod1 replacement)
        {
                var method = class_getClassMethod (klass.Handle, sel);
                if (method != IntPtr.Zero) {
                        SwizzleCore (method, replacement);
                        return true;
                }
                return false;
        }

        public static bool SwizzleClassMethod (this Class klass, IntPtr sel, ReplacementMethod3 replacement)
        {
                var method = class_getClassMethod (klass.Handle, sel);
                if (method != IntPtr.Zero) {
                        SwizzleCore (method, replacement);
                        return true;
                }
                return false;
        }

        public static bool SwizzleInstanceMethod (this Class klass, IntPtr sel, ReplacementMethod0 replacement)
        {
                var method = class_getInstanceMethod (klass.Handle, sel);
                if (method != IntPtr.Zero) {
                        SwizzleCore (method, replacement);
                        return true;
                }
                return false;
        }

        public static bool SwizzleInstanceMethod (this Class klass, IntPtr sel, ReplacementMethod0CGSize replacement)
        {
                var method = class_getInstanceMethod (klass.Handle, sel);
                if (method != IntPtr.Zero) {
                        SwizzleCore (method, replacement);
                        return true;
                }
                return false;
        }

        public static bool SwizzleInstanceMethod (this Class klass, IntPtr sel, ReplacementMethod1 replacement)
        {
                var method = class_getInstanceMethod (klass.Handle, sel);

                if (method != IntPtr.Zero) {
                        SwizzleCore (method, replacement);
                        return true;
                }

                return false;
        }

        public static bool SwizzleInstanceMethod (this Class klass, IntPtr sel, ReplacementMethod3 replacement)
        {
                var method = class_getInstanceMethod (klass.Handle, sel);
                if (method != IntPtr.Zero) {
                        SwizzleCore (method, replacement);
                        return true;
                }
                return false;
        }

        /// <summary>
        /// The wrapper closes over original, which is filled with the previous implementation once
        /// method_setImplementation returns; the replacement receives it so it can fall back to the
        /// old behaviour. The handle is never freed, which keeps the delegate, and the native
        /// pointer made from it, alive for good.
        /// </summary>
        private static void SwizzleCore (IntPtr methodHandle, ReplacementMethod0 replacement)
        {
                IMP0 original = null;

                var wrapper = new IMP0 ((id, sel) => replacement (original, id, sel));
                GCHandle.Alloc (wrapper, GCHandleType.Normal);

                original = method_setImplementation (methodHandle, wrapper);
        }

        private static void SwizzleCore (IntPtr methodHandle, ReplacementMethod0CGSize replacement)
        {
                IMP0CGSize original = null;

                var wrapper = new IMP0CGSize ((id, sel) => replacement (original, id, sel));
                GCHandle.Alloc (wrapper, GCHandleType.Normal);

                original = method_setImplementation (methodHandle, wrapper);
        }

        /// <summary>
        /// Same pattern as above, for methods that take one argument.
        /// </summary>
        private static void SwizzleCore (IntPtr methodHandle, ReplacementMethod1 replacement)
        {
                IMP1 original = null;

                IMP1 wrapper = (id, sel, arg1) => replacement (original, id, sel, arg1);
                GCHandle.Alloc (wrapper, GCHandleType.Normal);

                original = method_setImplementation (methodHandle, wrapper);
        }

        /// <summary>
        /// Same pattern, for methods that take three arguments.
        /// </summary>
        private static void SwizzleCore (IntPtr methodHandle, ReplacementMethod3 replacement)
        {
                IMP3 original = null;

                IMP3 wrapper = (id, sel, arg1, arg2, arg3) => replacement (original, id, sel, arg1, arg2, arg3);
                GCHandle.Alloc (wrapper, GCHandleType.Normal);

                original = method_setImplementation (methodHandle, wrapper);
        }
    }
}
