// Stand-in for the iOS UIKit binding: UIBezierPath, a path filled or stroked on the current context.
using System;
using System.Drawing;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	[Register ("UIBezierPath")]
	public class UIBezierPath : NSObject
	{
		CGPath path = new CGPath ();
		float [] dash;
		float dashPhase;
		float lineWidth = 1;

		public UIBezierPath ()
		{
		}

		public UIBezierPath (IntPtr handle) : base (handle)
		{
		}

		public float LineWidth {
			get { return lineWidth; }
			set { lineWidth = value; }
		}

		public static UIBezierPath FromRect (RectangleF rect)
		{
			var bezier = new UIBezierPath ();
			bezier.path.AddRect (rect);
			return bezier;
		}

		public void SetLineDash (float [] values, float phase)
		{
			dash = values;
			dashPhase = phase;
		}

		// Fills with the current context's fill colour (UIColor.SetFill).
		public void Fill ()
		{
			var context = UIGraphics.GetCurrentContext ();
			if (context == null)
				return;
			context.SaveState ();
			context.AddPath (path);
			context.FillPath ();
			context.RestoreState ();
		}

		// Strokes with the current context's stroke colour (UIColor.SetStroke) and the path's own width and dash.
		public void Stroke ()
		{
			var context = UIGraphics.GetCurrentContext ();
			if (context == null)
				return;
			context.SaveState ();
			context.SetLineWidth (LineWidth);
			context.SetLineDash (dashPhase, dash);
			context.AddPath (path);
			context.StrokePath ();
			context.RestoreState ();
		}
	}
}
