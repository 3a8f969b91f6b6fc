/*
 * Draws a flexible-space marker. It is the base class's dashed middle line with a filled triangle
 * at each end. The tips sit on LeftBorder and RightBorder and point outward, and each triangle is
 * drawn in its own saved graphics state.
 */
using MonoTouch.UIKit;
using MonoTouch.CoreGraphics;
using System.Drawing;

namespace MonoTouch.Design
{
	public class FlexibleSpaceView : ProxiedBarSpaceView
	{
		public FlexibleSpaceView ()
		{
		}

		/// <summary>
		/// With LineWidth 4 this is 8, so each triangle reaches 8 points inward from its tip and
		/// spans 16 points vertically.
		/// </summary>
		int ArrowSize {
			get {
				return LineWidth * 2;
			}
		}

		public override void Draw (RectangleF rect)
		{
			base.Draw (rect);

			using (var context = UIGraphics.GetCurrentContext ()) {
				context.SaveState ();

				context.SetFillColor (LineColor);
				context.SetLineWidth (LineWidth);

				context.SaveState ();
				context.BeginPath ();
				// The path runs from the tip to the upper corner, then to the lower corner, then
				// back to the tip. FillPath then fills that closed triangle.
				context.MoveTo (LeftBorder, MiddleVertical);
				context.AddLineToPoint (LeftBorder + ArrowSize, MiddleVertical - ArrowSize);
				context.AddLineToPoint (LeftBorder + ArrowSize, MiddleVertical + ArrowSize);
				context.AddLineToPoint (LeftBorder, MiddleVertical);
				context.FillPath ();
				context.RestoreState ();

				context.SaveState ();
				context.BeginPath ();
				context.MoveTo (RightBorder, MiddleVertical);
				context.AddLineToPoint (RightBorder - ArrowSize, MiddleVertical - ArrowSize);
				context.AddLineToPoint (RightBorder - ArrowSize, MiddleVertical + ArrowSize);
				context.AddLineToPoint (RightBorder, MiddleVertical);
				context.FillPath ();
				context.RestoreState ();

				context.RestoreState ();
			}
		}
	}
}
