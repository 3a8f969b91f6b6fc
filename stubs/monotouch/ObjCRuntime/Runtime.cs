// Stand-in for the iOS binding's ObjCRuntime.Runtime and the Objective-C runtime it talks to: handles, objects, selectors, associated objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using MonoTouch.Foundation;

namespace MonoTouch.ObjCRuntime
{
	public static partial class Runtime
	{
		internal static readonly object Lock = new object ();

		// Handles are never reused in a run: every object, class, selector and method gets the next one.
		static long lastHandle = 0x10000000;
		static Dictionary<string, IntPtr> selectors = new Dictionary<string, IntPtr> ();
		static Dictionary<IntPtr, string> selectorNames = new Dictionary<IntPtr, string> ();
		// The runtime holds objects weakly, as a binding does: an object lives while managed code or another
		// object refers to it. Objects made or handed out during a turn of the main loop are kept until the
		// turn ends, as an autorelease pool keeps them, so a handle passed along is not collected under it.
		static Dictionary<IntPtr, WeakReference<NSObject>> objects = new Dictionary<IntPtr, WeakReference<NSObject>> ();
		static HashSet<object> pool = new HashSet<object> (ReferenceEqualityComparer.Instance);
		static Dictionary<IntPtr, NativeClass> objectClasses = new Dictionary<IntPtr, NativeClass> ();
		static Dictionary<IntPtr, long> pendingButtonTypes = new Dictionary<IntPtr, long> ();
		static Dictionary<IntPtr, Dictionary<IntPtr, NSObject>> associated = new Dictionary<IntPtr, Dictionary<IntPtr, NSObject>> ();

		[ThreadStatic]
		static ExceptionDispatchInfo pendingException;

		// The watch host: answers SPGenerateViewHierarchyFromPlist (plist, fileName, unknown1, rootViewControllerId, unknown2, deviceVariant).
		public static Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, long, IntPtr> SPGenerateViewHierarchyFromPlistHandler;

		internal static IntPtr NewHandle ()
		{
			return new IntPtr (Interlocked.Add (ref lastHandle, 16));
		}

		internal static IntPtr GetSelector (string name)
		{
			lock (Lock) {
				IntPtr sel;
				if (!selectors.TryGetValue (name, out sel)) {
					sel = NewHandle ();
					selectors [name] = sel;
					selectorNames [sel] = name;
				}
				return sel;
			}
		}

		internal static string GetSelectorName (IntPtr sel)
		{
			lock (Lock) {
				string name;
				selectorNames.TryGetValue (sel, out name);
				return name;
			}
		}

		public static NSObject GetNSObject (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			NativeClass cls;
			lock (Lock) {
				WeakReference<NSObject> entry;
				NSObject obj;
				if (objects.TryGetValue (handle, out entry)) {
					// a collected object's handle answers nothing until its finalizer drops it
					if (entry.TryGetTarget (out obj))
						pool.Add (obj);
					return obj;
				}
				if (!objectClasses.TryGetValue (handle, out cls))
					return null;
			}
			// A handle made by alloc gets its managed object through the type's IntPtr constructor.
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			return (NSObject) Activator.CreateInstance (cls.Type, flags, null, new object [] { handle }, null);
		}

		public static T GetNSObject<T> (IntPtr handle) where T : NSObject
		{
			return GetNSObject (handle) as T;
		}

		// Binds a managed object to a handle; IntPtr.Zero gives it a fresh handle of its type's class.
		internal static IntPtr Bind (NSObject obj, IntPtr handle)
		{
			long buttonType;
			bool hasButtonType;
			lock (Lock) {
				if (handle == IntPtr.Zero)
					handle = NewHandle ();
				if (!objectClasses.ContainsKey (handle))
					objectClasses [handle] = NativeClass.ForType (obj.GetType ());
				objects [handle] = new WeakReference<NSObject> (obj);
				pool.Add (obj);
				hasButtonType = pendingButtonTypes.TryGetValue (handle, out buttonType);
				pendingButtonTypes.Remove (handle);
			}
			if (hasButtonType) {
				var prop = obj.GetType ().GetProperty ("ButtonType", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop != null && prop.GetSetMethod (true) != null)
					prop.GetSetMethod (true).Invoke (obj, new object [] { NativeMethod.ToManaged (buttonType, prop.PropertyType) });
			}
			return handle;
		}

		internal static void Unregister (IntPtr handle)
		{
			lock (Lock) {
				objects.Remove (handle);
				objectClasses.Remove (handle);
				associated.Remove (handle);
			}
		}

		// The end of a main-loop turn: what it made or handed out lives on only if something refers to it.
		internal static void DrainPool ()
		{
			lock (Lock)
				pool.Clear ();
		}

		internal static IntPtr Alloc (NativeClass cls)
		{
			var handle = NewHandle ();
			lock (Lock)
				objectClasses [handle] = cls;
			return handle;
		}

		internal static void SetPendingButtonType (IntPtr handle, long buttonType)
		{
			lock (Lock)
				pendingButtonTypes [handle] = buttonType;
		}

		internal static NativeClass ClassOfObject (IntPtr handle)
		{
			lock (Lock) {
				NativeClass cls;
				objectClasses.TryGetValue (handle, out cls);
				return cls;
			}
		}

		internal static void SetAssociatedObject (IntPtr obj, IntPtr key, IntPtr value)
		{
			lock (Lock) {
				Dictionary<IntPtr, NSObject> values;
				if (!associated.TryGetValue (obj, out values)) {
					values = new Dictionary<IntPtr, NSObject> ();
					associated [obj] = values;
				}
				// the object retains what is associated with it
				WeakReference<NSObject> entry;
				NSObject target;
				if (value != IntPtr.Zero && objects.TryGetValue (value, out entry) && entry.TryGetTarget (out target))
					values [key] = target;
				else
					values.Remove (key);
			}
		}

		internal static IntPtr GetAssociatedObject (IntPtr obj, IntPtr key)
		{
			lock (Lock) {
				Dictionary<IntPtr, NSObject> values;
				NSObject value;
				if (associated.TryGetValue (obj, out values) && values.TryGetValue (key, out value))
					return value.Handle;
				return IntPtr.Zero;
			}
		}

		// An exception raised in managed code that native code called is kept until the managed caller resumes.
		internal static void SetPendingException (Exception e)
		{
			pendingException = ExceptionDispatchInfo.Capture (e);
		}

		internal static void ThrowPendingException ()
		{
			var e = pendingException;
			if (e == null)
				return;
			pendingException = null;
			e.Throw ();
		}
	}
}
