// Stand-in for the iOS CoreAnimation binding: CALayer, the border and mask a view draws with.
using System;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.CoreAnimation
{
	[Register ("CALayer")]
	public class CALayer : NSObject
	{
		public CALayer ()
		{
		}

		public CALayer (IntPtr handle) : base (handle)
		{
		}

		// The view whose layer this is (UIKit makes the view its layer's delegate).
		public NSObject WeakDelegate { get; set; }

		public float BorderWidth { get; set; }

		public CGColor BorderColor { get; set; }

		public float CornerRadius { get; set; }

		public bool MasksToBounds { get; set; }

		// Lays the layer's view out, then draws it and its subviews at the context's origin.
		public void RenderInContext (CGContext ctx)
		{
			var view = WeakDelegate as UIView;
			if (view == null)
				return;
			view.LayoutIfNeeded ();
			UIView.DrawHierarchy (view, ctx);
		}
	}
}
