// Stand-in for the iOS binding's ObjCRuntime.Dlfcn: dlopen/dlsym over .NET's NativeLibrary (the iOS frameworks are absent here).
using System;
using System.Runtime.InteropServices;
using MonoTouch.Foundation;

namespace MonoTouch.ObjCRuntime
{
	public static class Dlfcn
	{
		public static IntPtr dlopen (string path, int mode)
		{
			IntPtr handle;
			return NativeLibrary.TryLoad (path, out handle) ? handle : IntPtr.Zero;
		}

		public static IntPtr dlsym (IntPtr handle, string symbol)
		{
			IntPtr address;
			if (handle == IntPtr.Zero || !NativeLibrary.TryGetExport (handle, symbol, out address))
				return IntPtr.Zero;
			return address;
		}

		public static NSString GetStringConstant (IntPtr handle, string symbol)
		{
			var address = dlsym (handle, symbol);
			return address == IntPtr.Zero ? null : Runtime.GetNSObject (Marshal.ReadIntPtr (address)) as NSString;
		}
	}
}
