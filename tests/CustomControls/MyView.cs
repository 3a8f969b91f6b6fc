using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace CustomControls
{
	// Fills its bounds with its fill colour, which AwakeFromNib turns from grey to purple, and draws its icon (a runtime attribute) at its top-left corner.
	[Register ("MyView")]
	public class MyView : UIView
	{
		UIColor fill = UIColor.Gray;

		public MyView ()
		{
		}

		public MyView (IntPtr handle) : base (handle)
		{
		}

		public static bool AwakeCalled { get; private set; }

		[Export ("icon")]
		public UIImage Icon { get; set; }

		public override void AwakeFromNib ()
		{
			AwakeCalled = true;
			fill = UIColor.FromRGB (0.5f, 0f, 0.5f);
		}

		public override void Draw (RectangleF rect)
		{
			var g = UIGraphics.GetCurrentContext ();
			g.SetFillColor (fill.CGColor);
			g.FillRect (Bounds);
			if (Icon != null)
				Icon.Draw (PointF.Empty);
		}
	}
}
