// Stand-in for the iOS CoreGraphics binding: CGPath over a SkiaSharp path.
using System.Drawing;
using SkiaSharp;

namespace MonoTouch.CoreGraphics
{
	public class CGPath
	{
		internal SKPath Path = new SKPath ();

		public CGPath ()
		{
		}

		public void AddLines (PointF [] points)
		{
			for (int i = 0; i < points.Length; i++) {
				if (i == 0)
					Path.MoveTo (points [i].X, points [i].Y);
				else
					Path.LineTo (points [i].X, points [i].Y);
			}
		}

		public void AddRect (RectangleF rect)
		{
			Path.AddRect (new SKRect (rect.Left, rect.Top, rect.Right, rect.Bottom));
		}

		public void CloseSubpath ()
		{
			Path.Close ();
		}
	}
}
