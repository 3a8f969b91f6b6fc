// Stand-in for the iOS binding's Foundation.NSMutableArray.
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSMutableArray")]
	public class NSMutableArray : NSArray
	{
		public NSMutableArray ()
		{
		}

		public NSMutableArray (IntPtr handle) : base (handle)
		{
		}

		public void Add (NSObject obj)
		{
			// A null is stored here, where a real NSMutableArray refuses nil.
			items.Add (obj);
		}
	}
}
