// Stand-in for NSObject's and UIButton's runtime methods that no managed member implements (alloc, init, class, respondsToSelector:, buttonWithType: ...).
using System;

namespace MonoTouch.ObjCRuntime
{
	// Each builtin takes the receiver and selector handles first and works on handles, without making managed objects.
	internal static class Builtins
	{
		public static void AddTo (NativeClass root)
		{
			var type = typeof (Builtins);
			root.Add ("alloc", type.GetMethod ("Alloc"), true);
			root.Add ("class", type.GetMethod ("Self"), true);
			root.Add ("respondsToSelector:", type.GetMethod ("ClassRespondsToSelector"), true);
			root.Add ("instancesRespondToSelector:", type.GetMethod ("InstancesRespondToSelector"), true);
			root.Add ("init", type.GetMethod ("Self"), false);
			root.Add ("retain", type.GetMethod ("Self"), false);
			root.Add ("autorelease", type.GetMethod ("Self"), false);
			root.Add ("release", type.GetMethod ("Release"), false);
			root.Add ("class", type.GetMethod ("ClassOf"), false);
			root.Add ("respondsToSelector:", type.GetMethod ("RespondsToSelector"), false);
		}

		public static void AddButtonTo (NativeClass button)
		{
			button.Add ("buttonWithType:", typeof (Builtins).GetMethod ("ButtonWithType"), true);
		}

		public static IntPtr Alloc (IntPtr cls, IntPtr sel)
		{
			return Runtime.Alloc (NativeClass.ForHandle (cls));
		}

		public static IntPtr Self (IntPtr self, IntPtr sel)
		{
			return self;
		}

		public static void Release (IntPtr self, IntPtr sel)
		{
		}

		public static IntPtr ClassOf (IntPtr self, IntPtr sel)
		{
			var cls = Runtime.ClassOfObject (self);
			return cls == null ? IntPtr.Zero : cls.Handle;
		}

		public static bool RespondsToSelector (IntPtr self, IntPtr sel, IntPtr selector)
		{
			var cls = Runtime.ClassOfObject (self);
			return cls != null && cls.FindInstanceMethod (selector) != null;
		}

		public static bool ClassRespondsToSelector (IntPtr cls, IntPtr sel, IntPtr selector)
		{
			return NativeClass.ForHandle (cls).FindClassMethod (selector) != null;
		}

		public static bool InstancesRespondToSelector (IntPtr cls, IntPtr sel, IntPtr selector)
		{
			return NativeClass.ForHandle (cls).FindInstanceMethod (selector) != null;
		}

		// The object made later for the handle gets the button type (see Runtime.Bind).
		public static IntPtr ButtonWithType (IntPtr cls, IntPtr sel, long buttonType)
		{
			var handle = Runtime.Alloc (NativeClass.ForHandle (cls));
			Runtime.SetPendingButtonType (handle, buttonType);
			return handle;
		}
	}
}
