// Stand-in for the TouchUnit.Bindings objc_msgSend helpers: extension methods on a receiver handle, sent through the managed runtime.
using System;
using System.Drawing;
using MonoTouch.ObjCRuntime;

namespace TouchUnit.Bindings
{
	/// <summary>
	/// The first two helpers forward straight to Messaging. The rest send through Messaging.Send
	/// and convert its result when no native implementation comes back. Otherwise they call that
	/// implementation directly, passing and reading bools as single bytes, and then call
	/// Runtime.ThrowPendingException. int_objc_msgSend reads a 64-bit value and truncates it to
	/// int.
	/// </summary>
	public static unsafe class MessagingExtensions
	{
		public static IntPtr IntPtr_objc_msgSend (this IntPtr receiver, IntPtr selector)
		{
			return Messaging.IntPtr_objc_msgSend (receiver, selector);
		}

		public static void void_objc_msgSend (this IntPtr receiver, IntPtr selector)
		{
			Messaging.void_objc_msgSend (receiver, selector);
		}

		public static bool bool_objc_msgSend (this IntPtr receiver, IntPtr selector)
		{
			IntPtr imp;
			var result = Messaging.Send (receiver, selector, out imp);
			if (imp == IntPtr.Zero)
				return NativeMethod.ToBool (result);
			var value = ((delegate* unmanaged<IntPtr, IntPtr, byte>) imp) (receiver, selector);
			Runtime.ThrowPendingException ();
			return value != 0;
		}

		public static bool bool_objc_msgSend_IntPtr (this IntPtr receiver, IntPtr selector, IntPtr arg1)
		{
			IntPtr imp;
			var result = Messaging.Send (receiver, selector, new object [] { arg1 }, out imp);
			if (imp == IntPtr.Zero)
				return NativeMethod.ToBool (result);
			var value = ((delegate* unmanaged<IntPtr, IntPtr, IntPtr, byte>) imp) (receiver, selector, arg1);
			Runtime.ThrowPendingException ();
			return value != 0;
		}

		public static int int_objc_msgSend (this IntPtr receiver, IntPtr selector)
		{
			IntPtr imp;
			var result = Messaging.Send (receiver, selector, out imp);
			if (imp == IntPtr.Zero)
				return (int) NativeMethod.ToIntPtr (result).ToInt64 ();
			var value = ((delegate* unmanaged<IntPtr, IntPtr, long>) imp) (receiver, selector);
			Runtime.ThrowPendingException ();
			return (int) value;
		}

		public static IntPtr IntPtr_objc_msgSend_int (this IntPtr receiver, IntPtr selector, int arg1)
		{
			IntPtr imp;
			var result = Messaging.Send (receiver, selector, new object [] { arg1 }, out imp);
			if (imp == IntPtr.Zero)
				return NativeMethod.ToIntPtr (result);
			var value = ((delegate* unmanaged<IntPtr, IntPtr, int, IntPtr>) imp) (receiver, selector, arg1);
			Runtime.ThrowPendingException ();
			return value;
		}

		public static IntPtr IntPtr_objc_msgSend_nint (this IntPtr receiver, IntPtr selector, long arg1)
		{
			IntPtr imp;
			var result = Messaging.Send (receiver, selector, new object [] { arg1 }, out imp);
			if (imp == IntPtr.Zero)
				return NativeMethod.ToIntPtr (result);
			var value = ((delegate* unmanaged<IntPtr, IntPtr, long, IntPtr>) imp) (receiver, selector, arg1);
			Runtime.ThrowPendingException ();
			return value;
		}

		public static IntPtr IntPtr_objc_msgSend_bool_bool (this IntPtr receiver, IntPtr selector, bool arg1, bool arg2)
		{
			IntPtr imp;
			var result = Messaging.Send (receiver, selector, new object [] { arg1, arg2 }, out imp);
			if (imp == IntPtr.Zero)
				return NativeMethod.ToIntPtr (result);
			var value = ((delegate* unmanaged<IntPtr, IntPtr, byte, byte, IntPtr>) imp) (receiver, selector, (byte) (arg1 ? 1 : 0), (byte) (arg2 ? 1 : 0));
			Runtime.ThrowPendingException ();
			return value;
		}

		public static IntPtr IntPtr_objc_msgSend_CGRect_IntPtr (this IntPtr receiver, IntPtr selector, RectangleF arg1, IntPtr arg2)
		{
			IntPtr imp;
			var result = Messaging.Send (receiver, selector, new object [] { arg1, arg2 }, out imp);
			if (imp == IntPtr.Zero)
				return NativeMethod.ToIntPtr (result);
			var value = ((delegate* unmanaged<IntPtr, IntPtr, RectangleF, IntPtr, IntPtr>) imp) (receiver, selector, arg1, arg2);
			Runtime.ThrowPendingException ();
			return value;
		}

		public static void void_objc_msgSend_bool (this IntPtr receiver, IntPtr selector, bool arg1)
		{
			IntPtr imp;
			Messaging.Send (receiver, selector, new object [] { arg1 }, out imp);
			if (imp == IntPtr.Zero)
				return;
			((delegate* unmanaged<IntPtr, IntPtr, byte, void>) imp) (receiver, selector, (byte) (arg1 ? 1 : 0));
			Runtime.ThrowPendingException ();
		}

		public static void void_objc_msgSend_int_bool (this IntPtr receiver, IntPtr selector, int arg1, bool arg2)
		{
			IntPtr imp;
			Messaging.Send (receiver, selector, new object [] { arg1, arg2 }, out imp);
			if (imp == IntPtr.Zero)
				return;
			((delegate* unmanaged<IntPtr, IntPtr, int, byte, void>) imp) (receiver, selector, arg1, (byte) (arg2 ? 1 : 0));
			Runtime.ThrowPendingException ();
		}
	}
}
