// Stand-in for the iOS binding's Foundation.NSError.
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSError")]
	public class NSError : NSObject
	{
		NSString domain = new NSString ("");
		int code;
		NSDictionary userInfo = new NSDictionary ();

		public NSError ()
		{
		}

		public NSError (IntPtr handle) : base (handle)
		{
		}

		public NSError (NSString domain, int code, NSDictionary userInfo)
		{
			this.domain = domain;
			this.code = code;
			if (userInfo != null)
				this.userInfo = userInfo;
		}

		public string LocalizedDescription {
			get {
				var description = userInfo ["NSLocalizedDescription"];
				if (description != null)
					return description.ToString ();
				return string.Format ("The operation couldn't be completed. ({0} error {1}.)", (string) domain, code);
			}
		}
	}
}
