// Stand-in for the iOS binding's ObjCRuntime.Class: a class of the managed Objective-C runtime, found by name, type or handle.
using System;

namespace MonoTouch.ObjCRuntime
{
	public class Class : INativeObject
	{
		IntPtr handle;

		public Class (string name)
		{
			handle = GetHandle (name);
		}

		public Class (Type type)
		{
			var cls = NativeClass.ForType (type);
			handle = cls == null ? IntPtr.Zero : cls.Handle;
		}

		public Class (IntPtr handle)
		{
			this.handle = handle;
		}

		public IntPtr Handle {
			get { return handle; }
		}

		public IntPtr SuperClass {
			get {
				var cls = NativeClass.ForHandle (handle);
				return cls == null || cls.Super == null ? IntPtr.Zero : cls.Super.Handle;
			}
		}

		public string Name {
			get {
				var cls = NativeClass.ForHandle (handle);
				return cls == null ? null : cls.Name;
			}
		}

		public static IntPtr GetHandle (string name)
		{
			var cls = NativeClass.ForName (name);
			return cls == null ? IntPtr.Zero : cls.Handle;
		}
	}
}
