/*
 * Draws a fixed-space marker. It is the base class's dashed middle line plus a solid bar at each
 * border, filled in the shared line colour.
 */
using MonoTouch.UIKit;
using MonoTouch.CoreGraphics;
using System.Drawing;

namespace MonoTouch.Design
{
	public class FixedSpaceView : ProxiedBarSpaceView
	{
		public FixedSpaceView ()
		{
		}

		/// <summary>
		/// With LineWidth 4, each bar is 4 wide and 16 tall (BlockHeight * 2), centred on
		/// MiddleVertical. At view height 44 a bar spans y 14 to 30.
		/// </summary>
		int BlockHeight {
			get {
				return BlockWidth * 2;
			}
		}

		int BlockWidth {
			get {
				return LineWidth;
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
				context.FillRect (
					new RectangleF (LeftBorder,
					                MiddleVertical - BlockHeight,
					                BlockWidth,
					                BlockHeight * 2));
				context.RestoreState ();

				context.SaveState ();
				// Offsetting by BlockWidth keeps this bar's right edge on RightBorder, mirroring
				// the left bar.
				context.FillRect (new RectangleF (
					RightBorder - BlockWidth,
					MiddleVertical - BlockHeight,
					BlockWidth,
					BlockHeight * 2));
				context.RestoreState ();

				context.RestoreState ();
			}
		}
	}
}
