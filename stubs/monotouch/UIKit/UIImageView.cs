// Stand-in for the iOS UIKit binding: UIImageView, whose image is read through the image selector.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIImageView : UIView
	{
		UIImage image;
		UIImage [] animationImages;

		public UIImageView ()
		{
		}

		public UIImageView (IntPtr handle) : base (handle)
		{
		}

		public UIImageView (UIImage image)
		{
			this.image = image;
			if (image != null)
				Frame = new RectangleF (PointF.Empty, image.Size);
		}

		[Export ("image")]
		public virtual UIImage Image {
			get { return image; }
			set {
				image = value;
				InvalidateIntrinsicContentSize ();
			}
		}

		public virtual UIImage [] AnimationImages {
			get { return animationImages; }
			set { animationImages = value; }
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			var current = image ?? (animationImages != null && animationImages.Length > 0 ? animationImages [0] : null);
			return current == null ? new SizeF (NoIntrinsicMetric, NoIntrinsicMetric) : current.Size;
		}
	}
}
