// Stand-in for TouchUnit.Bindings.MessagingCompat: the struct-returning (stret) objc_msgSend form.
using System;
using System.Drawing;
using MonoTouch.ObjCRuntime;

namespace TouchUnit.Bindings
{
	/// <summary>
	/// The managed runtime answers first; only a native implementation it returns is called
	/// directly.
	/// </summary>
	public static unsafe class MessagingCompat
	{
		public static void CGRect_objc_msgSend_stret_IntPtr (out RectangleF retval, IntPtr receiver, IntPtr selector, IntPtr arg1)
		{
			IntPtr imp;
			var result = Messaging.Send (receiver, selector, new object [] { arg1 }, out imp);
			if (imp == IntPtr.Zero) {
				retval = NativeMethod.ToRectangleF (result);
				return;
			}
			retval = ((delegate* unmanaged<IntPtr, IntPtr, IntPtr, RectangleF>) imp) (receiver, selector, arg1);
			Runtime.ThrowPendingException ();
		}
	}
}
