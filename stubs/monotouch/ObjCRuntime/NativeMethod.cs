// Stand-in for the Objective-C runtime's methods: a selector's entry in a class, its implementation, and the calls that run it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Reflection.Emit;
using MonoTouch.Foundation;

namespace MonoTouch.ObjCRuntime
{
	internal class NativeMethod
	{
		delegate object Invoker (object target, object [] args);

		static Dictionary<IntPtr, NativeMethod> byHandle = new Dictionary<IntPtr, NativeMethod> ();
		static Dictionary<MethodInfo, Invoker> invokers = new Dictionary<MethodInfo, Invoker> ();

		public readonly IntPtr Handle;
		public readonly MethodInfo Member;
		// IntPtr.Zero while the method still has its own member as implementation and nobody asked for a pointer.
		public IntPtr Imp;

		public NativeMethod (MethodInfo member)
		{
			Member = member;
			Handle = Runtime.NewHandle ();
			lock (Runtime.Lock)
				byHandle [Handle] = this;
		}

		public static NativeMethod ForHandle (IntPtr handle)
		{
			lock (Runtime.Lock) {
				NativeMethod method;
				byHandle.TryGetValue (handle, out method);
				return method;
			}
		}

		public IntPtr GetImplementation ()
		{
			lock (Runtime.Lock) {
				if (Imp == IntPtr.Zero)
					Imp = Runtime.SlotFor (Member);
				return Imp;
			}
		}

		public IntPtr SetImplementation (IntPtr imp)
		{
			lock (Runtime.Lock) {
				var old = GetImplementation ();
				Imp = imp;
				return old;
			}
		}

		// The managed member that implements the method now, or null when the implementation is a foreign native pointer.
		public MethodInfo CurrentMember {
			get {
				lock (Runtime.Lock)
					return Imp == IntPtr.Zero ? Member : Runtime.SlotMember (Imp);
			}
		}

		// Calls the member without virtual dispatch. Builtins take the receiver and selector handles first.
		public static object Invoke (MethodInfo member, IntPtr receiver, IntPtr sel, object [] args)
		{
			var ps = member.GetParameters ();
			object target = null;
			object [] values;
			int first = 0;
			if (member.DeclaringType == typeof (Builtins)) {
				first = 2;
				values = new object [ps.Length];
				values [0] = receiver;
				values [1] = sel;
			} else {
				values = new object [ps.Length];
				if (!member.IsStatic) {
					target = Runtime.GetNSObject (receiver);
					if (target == null)
						throw new InvalidOperationException (string.Format ("No object for handle 0x{0:x}", receiver.ToInt64 ()));
				}
			}
			if (args.Length < ps.Length - first)
				throw new ArgumentException (string.Format ("Selector '{0}' takes {1} arguments", Runtime.GetSelectorName (sel), ps.Length - first));
			for (int i = first; i < ps.Length; i++)
				values [i] = ToManaged (args [i - first], ps [i].ParameterType);
			return GetInvoker (member) (target, values);
		}

		static Invoker GetInvoker (MethodInfo member)
		{
			lock (Runtime.Lock) {
				Invoker invoker;
				if (invokers.TryGetValue (member, out invoker))
					return invoker;
				var dm = new DynamicMethod ("objc_" + member.Name, typeof (object), new Type [] { typeof (object), typeof (object []) }, typeof (NativeMethod).Module, true);
				var il = dm.GetILGenerator ();
				if (!member.IsStatic) {
					il.Emit (OpCodes.Ldarg_0);
					il.Emit (OpCodes.Castclass, member.DeclaringType);
				}
				var ps = member.GetParameters ();
				for (int i = 0; i < ps.Length; i++) {
					il.Emit (OpCodes.Ldarg_1);
					il.Emit (OpCodes.Ldc_I4, i);
					il.Emit (OpCodes.Ldelem_Ref);
					il.Emit (OpCodes.Unbox_Any, ps [i].ParameterType);
				}
				// call, not callvirt: the class's own member runs even where a subclass overrides it.
				il.Emit (OpCodes.Call, member);
				if (member.ReturnType == typeof (void))
					il.Emit (OpCodes.Ldnull);
				else if (member.ReturnType.IsValueType)
					il.Emit (OpCodes.Box, member.ReturnType);
				il.Emit (OpCodes.Ret);
				invoker = (Invoker) dm.CreateDelegate (typeof (Invoker));
				invokers [member] = invoker;
				return invoker;
			}
		}

		public static object ToManaged (object value, Type type)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance (type) : null;
			if (type.IsInstanceOfType (value))
				return value;
			if (value is IntPtr) {
				var handle = (IntPtr) value;
				if (typeof (NSObject).IsAssignableFrom (type))
					return Runtime.GetNSObject (handle);
				if (type == typeof (string)) {
					var str = Runtime.GetNSObject (handle);
					return str == null ? null : str.ToString ();
				}
				if (type == typeof (Class))
					return new Class (handle);
				if (type == typeof (Selector))
					return new Selector (handle);
				value = handle.ToInt64 ();
			}
			if (value is bool)
				value = (bool) value ? 1L : 0L;
			if (type == typeof (bool))
				return Convert.ToInt64 (value) != 0;
			if (type == typeof (IntPtr))
				return new IntPtr (Convert.ToInt64 (value));
			if (type.IsEnum)
				return Enum.ToObject (type, Convert.ToInt64 (value));
			return Convert.ChangeType (value, type);
		}

		public static IntPtr ToIntPtr (object value)
		{
			if (value == null)
				return IntPtr.Zero;
			if (value is IntPtr)
				return (IntPtr) value;
			if (value is INativeObject)
				return ((INativeObject) value).Handle;
			if (value is string)
				return new NSString ((string) value).Handle;
			if (value is bool)
				return new IntPtr ((bool) value ? 1 : 0);
			return new IntPtr (Convert.ToInt64 (value));
		}

		public static bool ToBool (object value)
		{
			if (value is bool)
				return (bool) value;
			return ToIntPtr (value) != IntPtr.Zero;
		}

		public static SizeF ToSizeF (object value)
		{
			return value is SizeF ? (SizeF) value : SizeF.Empty;
		}

		public static RectangleF ToRectangleF (object value)
		{
			return value is RectangleF ? (RectangleF) value : RectangleF.Empty;
		}
	}
}
