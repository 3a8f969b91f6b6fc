// Stand-in for the iOS CoreGraphics binding: CGColorSpace, naming the colour model of a CGColor.

namespace MonoTouch.CoreGraphics
{
	public enum CGColorSpaceModel
	{
		Unknown = -1,
		Monochrome = 0,
		RGB = 1,
		CMYK = 2,
		Lab = 3,
		DeviceN = 4,
		Indexed = 5,
		Pattern = 6,
	}

	public class CGColorSpace
	{
		CGColorSpaceModel model;

		internal CGColorSpace (CGColorSpaceModel model)
		{
			this.model = model;
		}

		public CGColorSpaceModel Model {
			get { return model; }
		}

		public static CGColorSpace CreateDeviceRGB ()
		{
			return new CGColorSpace (CGColorSpaceModel.RGB);
		}

		/// <summary>
		/// This stub gives the same space as CreateDeviceRGB, whereas CoreGraphics gives a
		/// calibrated generic RGB space.
		/// </summary>
		public static CGColorSpace CreateGenericRgb ()
		{
			return new CGColorSpace (CGColorSpaceModel.RGB);
		}

		public static CGColorSpace CreateDeviceCmyk ()
		{
			return new CGColorSpace (CGColorSpaceModel.CMYK);
		}

		public static CGColorSpace CreateDeviceGray ()
		{
			return new CGColorSpace (CGColorSpaceModel.Monochrome);
		}
	}
}
