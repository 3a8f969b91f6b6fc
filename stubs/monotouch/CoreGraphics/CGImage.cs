// Stand-in for the iOS CoreGraphics binding: CGImage, the pixels of a UIImage.
using SkiaSharp;

namespace MonoTouch.CoreGraphics
{
	public class CGImage
	{
		internal SKImage Image;

		internal CGImage (SKImage image)
		{
			Image = image;
		}
	}
}
