// Stand-in for the iOS binding's Foundation.NSArray.
using System;
using System.Collections.Generic;

namespace MonoTouch.Foundation
{
	[Register ("NSArray")]
	public class NSArray : NSObject
	{
		internal List<NSObject> items = new List<NSObject> ();

		public NSArray ()
		{
		}

		public NSArray (IntPtr handle) : base (handle)
		{
		}

		[Export ("count")]
		public uint Count {
			get { return (uint) items.Count; }
		}

		public IntPtr ValueAt (uint idx)
		{
			var item = items [(int) idx];
			// A null item gives a zero handle here, while a real NSArray cannot hold nil at all.
			return item == null ? IntPtr.Zero : item.Handle;
		}

		public T GetItem<T> (int index) where T : NSObject
		{
			return items [index] as T;
		}

		public static NSArray FromNSObjects (params NSObject [] items)
		{
			var array = new NSArray ();
			array.items.AddRange (items);
			return array;
		}
	}
}
