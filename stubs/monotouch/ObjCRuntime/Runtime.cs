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
		static Dictionary<IntPtr, NSObject> objects = new Dictionary<IntPtr, NSObject> ();
		static Dictionary<IntPtr, NativeClass> objectClasses = new Dictionary<IntPtr, NativeClass> ();
		static Dictionary<IntPtr, long> pendingButtonTypes = new Dictionary<IntPtr, long> ();
		static Dictionary<IntPtr, Dictionary<IntPtr, IntPtr>> associated = new Dictionary<IntPtr, Dictionary<IntPtr, IntPtr>> ();

		[ThreadStatic]
		static ExceptionDispatchInfo pendingException;

		// The watch host: answers SPGenerateViewHierarchyFromPlist (plist, fileName, unknown1, rootViewControllerId, unknown2, deviceVariant).
		public static Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, long, IntPtr> SPGenerateViewHierarchyFromPlistHandler;

		// Answers _UICreateScreenUIImage; without one there is no screen image (zero).
		public static Func<IntPtr> CreateScreenImageHandler;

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
				NSObject obj;
				if (objects.TryGetValue (handle, out obj))
					return obj;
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
				objects [handle] = obj;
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
				Dictionary<IntPtr, IntPtr> values;
				if (!associated.TryGetValue (obj, out values)) {
					values = new Dictionary<IntPtr, IntPtr> ();
					associated [obj] = values;
				}
				if (value == IntPtr.Zero)
					values.Remove (key);
				else
					values [key] = value;
			}
		}

		internal static IntPtr GetAssociatedObject (IntPtr obj, IntPtr key)
		{
			lock (Lock) {
				Dictionary<IntPtr, IntPtr> values;
				IntPtr value;
				if (associated.TryGetValue (obj, out values) && values.TryGetValue (key, out value))
					return value;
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
