using System.Drawing;

namespace Xamarin.Interface.Dynamic
{
	/// <summary>
	/// A resource posted by the designer: an image, scaled to Size, or a font.
	/// </summary>
	public class ImageResource
	{
		public enum ResourceType {
			Image,
			Font,
		}

		public ResourceType Type { get; set; }
		public string ResourceName { get; set; }
		public byte[] Content { get; set; }
		public SizeF Size { get; set; }
	}
}
