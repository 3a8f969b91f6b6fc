/*
 * Fixed screen sizes in points for the simulated devices; each trait is a shared static instance
 * wrapping a DeviceResolution, and the private constructor stops traits being made outside this
 * class.
 */
using System.Drawing;

namespace MonoTouch.Design
{
	/// <summary>
	/// A device screen the designer simulates.
	/// </summary>
	public class DeviceTrait
	{
		public static readonly DeviceTrait IPhone35 = new DeviceTrait (320, 480);
		public static readonly DeviceTrait IPhoneRetina4 = new DeviceTrait (320, 568);
		public static readonly DeviceTrait IPhoneRetina47 = new DeviceTrait (375, 667);
		public static readonly DeviceTrait IPhoneRetina55 = new DeviceTrait (414, 736);
		public static readonly DeviceTrait IPadOriginal = new DeviceTrait (768, 1024);
		/// <summary>
		/// Width comes first, so this size is landscape, 1920 wide, unlike the portrait phone and
		/// iPad sizes above.
		/// </summary>
		public static readonly DeviceTrait AppleTV1080p = new DeviceTrait (1920, 1080);

		DeviceTrait (float width, float height)
		{
			Resolution = new DeviceResolution (new SizeF (width, height));
		}

		public DeviceResolution Resolution { get; private set; }
	}

	public class DeviceResolution
	{
		public DeviceResolution (SizeF pointSize)
		{
			PointSize = pointSize;
		}

		public SizeF PointSize { get; private set; }
	}
}
