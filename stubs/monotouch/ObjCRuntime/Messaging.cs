// Stand-in for objc_msgSend: looks the selector up from the receiver's class (or the class itself) and calls its current implementation.
using System;
using System.Drawing;

namespace MonoTouch.ObjCRuntime
{
	public static unsafe class Messaging
	{
		static readonly object [] noArgs = new object [0];

		// Runs a managed implementation and returns its result; when the implementation is a foreign
		// native pointer (a replacement set with method_setImplementation) it returns it in foreignImp instead.
		internal static object Send (IntPtr receiver, IntPtr sel, object [] args, out IntPtr foreignImp)
		{
			foreignImp = IntPtr.Zero;
			if (receiver == IntPtr.Zero)
				return null;
			NativeMethod method;
			var cls = NativeClass.ForHandle (receiver);
			if (cls != null) {
				method = cls.FindClassMethod (sel);
			} else {
				cls = Runtime.ClassOfObject (receiver);
				if (cls == null)
					throw new InvalidOperationException (string.Format ("Message '{0}' sent to unknown handle 0x{1:x}", Runtime.GetSelectorName (sel), receiver.ToInt64 ()));
				method = cls.FindInstanceMethod (sel);
			}
			// An unknown selector throws InvalidOperationException here, where Objective-C raises
			// NSInvalidArgumentException from doesNotRecognizeSelector:.
			if (method == null)
				throw new InvalidOperationException (string.Format ("Unrecognized selector '{0}' sent to {1} of class {2}", Runtime.GetSelectorName (sel), cls.Handle == receiver ? "class" : "instance", cls.Name));
			var member = method.CurrentMember;
			if (member == null) {
				foreignImp = method.Imp;
				return null;
			}
			return NativeMethod.Invoke (member, receiver, sel, args);
		}

		internal static object Send (IntPtr receiver, IntPtr sel, out IntPtr foreignImp)
		{
			return Send (receiver, sel, noArgs, out foreignImp);
		}

		public static IntPtr IntPtr_objc_msgSend (IntPtr receiver, IntPtr selector)
		{
			IntPtr imp;
			var result = Send (receiver, selector, out imp);
			if (imp == IntPtr.Zero)
				return NativeMethod.ToIntPtr (result);
			var value = ((delegate* unmanaged<IntPtr, IntPtr, IntPtr>) imp) (receiver, selector);
			Runtime.ThrowPendingException ();
			return value;
		}

		public static IntPtr IntPtr_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1)
		{
			IntPtr imp;
			var result = Send (receiver, selector, new object [] { arg1 }, out imp);
			if (imp == IntPtr.Zero)
				return NativeMethod.ToIntPtr (result);
			var value = ((delegate* unmanaged<IntPtr, IntPtr, IntPtr, IntPtr>) imp) (receiver, selector, arg1);
			Runtime.ThrowPendingException ();
			return value;
		}

		public static void void_objc_msgSend (IntPtr receiver, IntPtr selector)
		{
			IntPtr imp;
			Send (receiver, selector, out imp);
			if (imp == IntPtr.Zero)
				return;
			((delegate* unmanaged<IntPtr, IntPtr, void>) imp) (receiver, selector);
			Runtime.ThrowPendingException ();
		}

		public static SizeF SizeF_objc_msgSend (IntPtr receiver, IntPtr selector)
		{
			IntPtr imp;
			var result = Send (receiver, selector, out imp);
			if (imp == IntPtr.Zero)
				return NativeMethod.ToSizeF (result);
			var value = ((delegate* unmanaged<IntPtr, IntPtr, SizeF>) imp) (receiver, selector);
			Runtime.ThrowPendingException ();
			return value;
		}
	}
}
