// Stand-in for the iOS UIKit binding: UIStringAttributes, the text attributes the code sets and NSString drawing reads.

namespace MonoTouch.UIKit
{
	public class UIStringAttributes
	{
		public UIFont Font { get; set; }

		public UIColor ForegroundColor { get; set; }

		public NSShadow Shadow { get; set; }
	}
}
