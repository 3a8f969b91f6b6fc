// Stand-in for the iOS binding's Foundation.NSMutableDictionary.
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSMutableDictionary")]
	public class NSMutableDictionary : NSDictionary
	{
		public NSMutableDictionary ()
		{
		}

		public NSMutableDictionary (IntPtr handle) : base (handle)
		{
		}

		public NSMutableDictionary (NSDictionary other)
		{
			foreach (var item in other)
				this [item.Key] = item.Value;
		}

		public bool Remove (NSObject key)
		{
			return RemoveKey (key);
		}
	}
}
