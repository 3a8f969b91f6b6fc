// Stand-in for the iOS UIKit binding: UIImage, a SkiaSharp image with a scale; the file loaders read through their selectors.
using System;
using System.Drawing;
using System.IO;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using SkiaSharp;

namespace MonoTouch.UIKit
{
	[Register ("UIImage")]
	public class UIImage : NSObject
	{
		SKImage image;
		float scale = 1;

		public UIImage ()
		{
		}

		public UIImage (IntPtr handle) : base (handle)
		{
		}

		internal UIImage (SKImage image, float scale)
		{
			this.image = image;
			this.scale = scale;
		}

		public UIImage (CGImage cgImage)
		{
			image = cgImage.Image;
		}

		[Export ("initWithContentsOfFile:")]
		public UIImage InitWithContentsOfFile (NSString path)
		{
			var loaded = Load (path == null ? null : path.ToString ());
			if (loaded == null)
				return null;
			image = loaded.image;
			return this;
		}

		public static UIImage FromBundle (string name)
		{
			return SendClassSelector ("imageNamed:", name);
		}

		public static UIImage FromFile (string filename)
		{
			return SendClassSelector ("imageWithContentsOfFile:", filename);
		}

		static UIImage SendClassSelector (string selector, string argument)
		{
			var ns = new NSString (argument);
			var result = Messaging.IntPtr_objc_msgSend_IntPtr (new Class ("UIImage").Handle, Selector.GetHandle (selector), ns.Handle);
			GC.KeepAlive (ns);
			return Runtime.GetNSObject<UIImage> (result);
		}

		// The application's bundle is the program's folder; a name without extension finds its .png.
		[Export ("imageNamed:")]
		public static UIImage ImageNamed (NSString name)
		{
			if (name == null)
				return null;
			// The file is read anew on each call, with no cache and no @2x or @3x variant, always
			// at scale 1, whereas UIKit caches named images and picks the variant for the screen's
			// scale.
			var path = Path.Combine (AppContext.BaseDirectory, name.ToString ());
			return Load (path) ?? Load (path + ".png");
		}

		[Export ("imageWithContentsOfFile:")]
		public static UIImage ImageWithContentsOfFile (NSString path)
		{
			return path == null ? null : Load (path.ToString ());
		}

		static UIImage Load (string path)
		{
			if (path == null || !File.Exists (path))
				return null;
			return Decode (File.ReadAllBytes (path));
		}

		static UIImage Decode (byte [] bytes)
		{
			var encoded = SKImage.FromEncodedData (bytes);
			if (encoded == null)
				return null;
			var image = encoded.ToRasterImage (true);
			if (image != encoded)
				encoded.Dispose ();
			return image == null ? null : new UIImage (image, 1);
		}

		// Null when the bytes are no image.
		public static UIImage LoadFromData (NSData data)
		{
			if (data == null || data.Length == 0)
				return null;
			return Decode (data.ToArray ());
		}

		public SizeF Size {
			get { return image == null ? SizeF.Empty : new SizeF (image.Width / scale, image.Height / scale); }
		}

		public CGImage CGImage {
			get { return image == null ? null : new CGImage (image); }
		}

		// A new image of that size in points at scale 1, the old one stretched into it; null for an empty size.
		public UIImage Scale (SizeF newSize)
		{
			if (newSize.Width <= 0 || newSize.Height <= 0)
				return null;
			UIGraphics.BeginImageContext (newSize);
			try {
				Draw (new RectangleF (PointF.Empty, newSize));
				return UIGraphics.GetImageFromCurrentImageContext ();
			} finally {
				UIGraphics.EndImageContext ();
			}
		}

		public NSData AsPNG ()
		{
			if (image == null)
				return null;
			using (var data = image.Encode (SKEncodedImageFormat.Png, 100))
				return data == null ? null : NSData.FromArray (data.ToArray ());
		}

		public void Draw (PointF point)
		{
			Draw (new RectangleF (point, Size));
		}

		public void Draw (RectangleF rect)
		{
			var context = UIGraphics.GetCurrentContext ();
			if (context == null || image == null)
				return;
			using (var paint = new SKPaint ())
				context.Canvas.DrawImage (image, CGContext.ToSK (rect), new SKSamplingOptions (SKFilterMode.Linear), paint);
		}
	}
}
