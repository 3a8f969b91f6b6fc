// Stand-in for the iOS binding's Foundation.NSDate: seconds since 2001-01-01 UTC.
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSDate")]
	public class NSDate : NSObject
	{
		static readonly DateTime referenceDate = new DateTime (2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		double seconds = (DateTime.UtcNow - referenceDate).TotalSeconds;

		public NSDate ()
		{
		}

		public NSDate (IntPtr handle) : base (handle)
		{
		}

		public double SecondsSinceReferenceDate {
			get { return seconds; }
		}

		public static NSDate FromTimeIntervalSinceReferenceDate (double secs)
		{
			var date = new NSDate ();
			date.seconds = secs;
			return date;
		}
	}
}
