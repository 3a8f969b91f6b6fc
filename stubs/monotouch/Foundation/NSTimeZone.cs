// Stand-in for the iOS binding's Foundation.NSTimeZone: a named time zone with its (TZif) data.
using System;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.Foundation
{
	[Register ("NSTimeZone")]
	public class NSTimeZone : NSObject
	{
		string name = TimeZoneInfo.Local.Id;
		NSData data;

		public NSTimeZone ()
		{
		}

		public NSTimeZone (IntPtr handle) : base (handle)
		{
		}

		public NSTimeZone (string name, NSData data)
		{
			this.name = name;
			this.data = data;
		}

		public string Name {
			get { return name; }
		}
	}
}
