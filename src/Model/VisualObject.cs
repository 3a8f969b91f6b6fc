using System.Drawing;

namespace MonoTouch.Design
{
	/// <summary>
	/// A model object that has a frame and is rendered to an image.
	/// </summary>
	public class VisualObject : ModelObject
	{
		SizeF contentSize;
		bool hasContentSize;

		public RectangleF Frame { get; private set; }

		public void SetFrame (RectangleF frame)
		{
			Frame = frame;
		}

		/// <summary>
		/// The size of the rendered image: the frame's size unless a larger content (a scroll
		/// view's) was recorded.
		/// </summary>
		public SizeF ContentSize {
			get { return hasContentSize ? contentSize : Frame.Size; }
			set {
				contentSize = value;
				hasContentSize = true;
			}
		}

		public byte[] RenderedImage { get; set; }
	}
}
