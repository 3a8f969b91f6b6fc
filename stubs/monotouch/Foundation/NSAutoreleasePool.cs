// Stand-in for the iOS binding's Foundation.NSAutoreleasePool (objects here are kept by the managed runtime, so it holds nothing).
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSAutoreleasePool")]
	public class NSAutoreleasePool : NSObject
	{
		public NSAutoreleasePool ()
		{
		}

		public NSAutoreleasePool (IntPtr handle) : base (handle)
		{
		}
	}
}
