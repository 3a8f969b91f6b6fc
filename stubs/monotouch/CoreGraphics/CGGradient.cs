// Stand-in for the iOS CoreGraphics binding: CGGradient, colours spread evenly from start to end.
using System;

namespace MonoTouch.CoreGraphics
{
	[Flags]
	public enum CGGradientDrawingOptions
	{
		None = 0,
		DrawsBeforeStartLocation = 1,
		DrawsAfterEndLocation = 2,
	}

	public class CGGradient
	{
		internal CGColor [] Colors;

		public CGGradient (CGColorSpace colorspace, CGColor [] colors)
		{
			Colors = colors;
		}
	}
}
