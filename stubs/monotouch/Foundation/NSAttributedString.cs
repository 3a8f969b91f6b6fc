// Stand-in for the iOS binding's Foundation.NSAttributedString: text with the attributes of each run.
using System;
using System.Collections.Generic;

namespace MonoTouch.Foundation
{
	[Register ("NSAttributedString")]
	public class NSAttributedString : NSObject
	{
		internal List<KeyValuePair<string, NSDictionary>> runs = new List<KeyValuePair<string, NSDictionary>> ();

		public NSAttributedString ()
		{
		}

		public NSAttributedString (IntPtr handle) : base (handle)
		{
		}

		public NSAttributedString (string str, NSDictionary attributes)
		{
			runs.Add (new KeyValuePair<string, NSDictionary> (str, attributes));
		}
	}
}
