// Stand-in for the iOS binding's Foundation.NSTimeZone: the object a document's time zone becomes (nothing reads it).
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSTimeZone")]
	public class NSTimeZone : NSObject
	{
		public NSTimeZone ()
		{
		}

		public NSTimeZone (IntPtr handle) : base (handle)
		{
		}

		public NSTimeZone (string name, NSData data)
		{
		}
	}
}
