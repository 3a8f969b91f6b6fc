// Stand-in for the iOS binding's Foundation.NSUserDefaults: the process's registered defaults.
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSUserDefaults")]
	public class NSUserDefaults : NSObject
	{
		static NSUserDefaults standard;
		NSMutableDictionary registered = new NSMutableDictionary ();

		public NSUserDefaults ()
		{
		}

		public NSUserDefaults (IntPtr handle) : base (handle)
		{
		}

		public static NSUserDefaults StandardUserDefaults {
			get {
				if (standard == null)
					standard = new NSUserDefaults ();
				return standard;
			}
		}

		public void RegisterDefaults (NSDictionary registrationDictionary)
		{
			foreach (var item in registrationDictionary)
				registered [item.Key] = item.Value;
		}
	}
}
