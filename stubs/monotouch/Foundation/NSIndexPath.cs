// Stand-in for the iOS binding's Foundation.NSIndexPath (UIKit's section/row and section/item form).
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSIndexPath")]
	public class NSIndexPath : NSObject
	{
		int section;
		int row;

		public NSIndexPath ()
		{
		}

		public NSIndexPath (IntPtr handle) : base (handle)
		{
		}

		public int Section {
			get { return section; }
		}

		public int Row {
			get { return row; }
		}

		public int Item {
			get { return row; }
		}

		public static NSIndexPath FromRowSection (int row, int section)
		{
			var path = new NSIndexPath ();
			path.row = row;
			path.section = section;
			return path;
		}

		public static NSIndexPath FromItemSection (int item, int section)
		{
			return FromRowSection (item, section);
		}
	}
}
