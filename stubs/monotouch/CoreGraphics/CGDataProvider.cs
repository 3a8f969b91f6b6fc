// Stand-in for the iOS CoreGraphics binding: CGDataProvider, a copy of some bytes.
using System;
using System.Runtime.InteropServices;

namespace MonoTouch.CoreGraphics
{
	public class CGDataProvider
	{
		internal byte [] Bytes;
		IntPtr handle;

		public CGDataProvider (byte [] buffer, int offset, int count)
		{
			Bytes = new byte [count];
			Array.Copy (buffer, offset, Bytes, 0, count);
			handle = GCHandle.ToIntPtr (GCHandle.Alloc (this, GCHandleType.Weak));
		}

		public IntPtr Handle {
			get { return handle; }
		}
	}
}
