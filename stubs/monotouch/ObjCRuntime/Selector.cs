// Stand-in for the iOS binding's ObjCRuntime.Selector: selector handles interned by name in the managed runtime.
using System;

namespace MonoTouch.ObjCRuntime
{
	public class Selector : INativeObject
	{
		IntPtr handle;

		public Selector (string name)
		{
			handle = Runtime.GetSelector (name);
		}

		public Selector (IntPtr handle)
		{
			this.handle = handle;
		}

		public IntPtr Handle {
			get { return handle; }
		}

		public string Name {
			get { return Runtime.GetSelectorName (handle); }
		}

		public static IntPtr GetHandle (string name)
		{
			return Runtime.GetSelector (name);
		}
	}
}
