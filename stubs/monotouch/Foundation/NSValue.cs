// Stand-in for the iOS binding's Foundation.NSValue: boxes a size or a non-retained object reference.
using System;
using System.Drawing;

namespace MonoTouch.Foundation
{
	[Register ("NSValue")]
	public class NSValue : NSObject
	{
		SizeF size;
		NSObject nonretainedObject;

		public NSValue ()
		{
		}

		public NSValue (IntPtr handle) : base (handle)
		{
		}

		public SizeF CGSizeValue {
			get { return size; }
		}

		public NSObject NonretainedObjectValue {
			get { return nonretainedObject; }
		}

		public static NSValue FromCGSize (SizeF size)
		{
			var value = new NSValue ();
			value.size = size;
			return value;
		}

		public static NSValue ValueFromNonretainedObject (NSObject obj)
		{
			var value = new NSValue ();
			// This stub holds a strong reference, keeping the object alive, unlike Foundation's
			// NSValue, which does not retain it.
			value.nonretainedObject = obj;
			return value;
		}
	}
}
