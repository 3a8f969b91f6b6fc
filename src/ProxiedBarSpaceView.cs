/*
 * Base view for bar-space placeholders. On a clear background, it strokes a dark grey dashed line
 * across the vertical middle, inset from both edges. It also exposes the border and centre
 * coordinates that subclasses use to add end markers.
 */
using MonoTouch.UIKit;
using MonoTouch.CoreGraphics;
using System.Drawing;

namespace MonoTouch.Design
{
	public class ProxiedBarSpaceView : UIView
	{
		protected readonly int Border = 2;
		protected readonly int DashLength = 5;
		protected readonly int LineWidth = 4;

		public ProxiedBarSpaceView ()
		{
			BackgroundColor = UIColor.Clear;
		}

		protected CGColor LineColor {
			get {
				return UIColor.DarkGray.CGColor;
			}
		}

		public int LeftBorder {
			get {
				return (int)(Bounds.Left + Border);
			}
		}

		public int RightBorder {
			get {
				return (int)(Bounds.Right - Border);
			}
		}

		protected int MiddleVertical {
			get {
				return (int)(Bounds.Height / 2);
			}
		}

		public override void Draw (RectangleF rect)
		{
			base.Draw (rect);

			using (var context = UIGraphics.GetCurrentContext ()) {
				context.SaveState ();

				context.SetStrokeColor (LineColor);
				// Dashes and gaps are both 5 points long, starting at phase 0.
				context.SetLineDash (0, new float [] { DashLength, DashLength });
				context.SetLineWidth (LineWidth);

				context.BeginPath ();
				// The line starts and ends one LineWidth inside the borders. For a 100-wide view
				// with Border 2, it runs from x 6 to x 94.
				context.MoveTo (LeftBorder + LineWidth, MiddleVertical);
				context.AddLineToPoint (RightBorder - LineWidth, MiddleVertical);
				context.StrokePath ();

				context.RestoreState ();
			}
		}
	}
}
