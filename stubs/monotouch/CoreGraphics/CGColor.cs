// Stand-in for the iOS CoreGraphics binding: CGColor, components in a colour space.
using System;
using SkiaSharp;

namespace MonoTouch.CoreGraphics
{
	public class CGColor
	{
		CGColorSpace space;
		float [] components;

		// Components include alpha; an RGB or CMYK array given without alpha is opaque.
		public CGColor (CGColorSpace colorspace, float [] components)
		{
			space = colorspace;
			int count = colorspace.Model == CGColorSpaceModel.CMYK ? 5 : colorspace.Model == CGColorSpaceModel.Monochrome ? 2 : 4;
			this.components = new float [count];
			for (int i = 0; i < count; i++)
				this.components [i] = i < components.Length ? components [i] : (i == count - 1 ? 1 : 0);
		}

		public CGColor (CGColor source, float alpha)
		{
			space = source.space;
			components = (float []) source.components.Clone ();
			components [components.Length - 1] = alpha;
		}

		public CGColorSpace ColorSpace {
			get { return space; }
		}

		internal void GetRGBA (out float red, out float green, out float blue, out float alpha)
		{
			var c = components;
			alpha = c [c.Length - 1];
			switch (space.Model) {
			case CGColorSpaceModel.Monochrome:
				red = green = blue = c [0];
				break;
			case CGColorSpaceModel.CMYK:
				// CMYK becomes RGB by the plain formula with no colour profile, whereas
				// CoreGraphics converts between spaces with colour management.
				red = (1 - c [0]) * (1 - c [3]);
				green = (1 - c [1]) * (1 - c [3]);
				blue = (1 - c [2]) * (1 - c [3]);
				break;
			default:
				red = c [0];
				green = c [1];
				blue = c [2];
				break;
			}
		}

		internal SKColor ToSKColor ()
		{
			float r, g, b, a;
			GetRGBA (out r, out g, out b, out a);
			return new SKColor (ToByte (r), ToByte (g), ToByte (b), ToByte (a));
		}

		static byte ToByte (float v)
		{
			return (byte) Math.Round (Math.Max (0, Math.Min (1, v)) * 255);
		}
	}
}
