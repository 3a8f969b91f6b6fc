// Stand-in for the iOS binding's Foundation.NSMutableAttributedString.
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSMutableAttributedString")]
	public class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString ()
		{
		}

		public NSMutableAttributedString (IntPtr handle) : base (handle)
		{
		}

		public void Append (NSAttributedString attrString)
		{
			runs.AddRange (attrString.runs);
		}
	}
}
