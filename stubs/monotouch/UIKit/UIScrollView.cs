// Stand-in for the iOS UIKit binding: UIScrollView, content size, inset and offset as plain state.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Content size, inset and indicator flags are only stored here; nothing scrolls by touch,
	/// unlike UIKit.
	/// </summary>
	public class UIScrollView : UIView
	{
		bool showsHorizontalScrollIndicator = true;
		bool showsVerticalScrollIndicator = true;

		public UIScrollView ()
		{
		}

		public UIScrollView (IntPtr handle) : base (handle)
		{
		}

		public UIScrollView (RectangleF frame) : base (frame)
		{
		}

		[Export ("contentSize")]
		public SizeF ContentSize { get; set; }

		public UIEdgeInsets ContentInset { get; set; }

		public PointF ContentOffset {
			get { return Bounds.Location; }
			set { Bounds = new RectangleF (value, Bounds.Size); }
		}

		public bool ShowsHorizontalScrollIndicator {
			get { return showsHorizontalScrollIndicator; }
			set { showsHorizontalScrollIndicator = value; }
		}

		public bool ShowsVerticalScrollIndicator {
			get { return showsVerticalScrollIndicator; }
			set { showsVerticalScrollIndicator = value; }
		}

		public bool AlwaysBounceVertical { get; set; }
	}
}
