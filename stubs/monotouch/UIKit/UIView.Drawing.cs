// Stand-in for the iOS UIKit binding: drawing a view hierarchy into the current context (DrawViewHierarchy, CALayer.RenderInContext).
using System;
using System.Drawing;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using SkiaSharp;

namespace MonoTouch.UIKit
{
	public partial class UIView
	{
		// Lays the view out, as UIKit does before a snapshot, then draws its visible bounds stretched into rect of the current context.
		public bool DrawViewHierarchy (RectangleF rect, bool afterScreenUpdates)
		{
			// afterScreenUpdates is ignored here; in UIKit it chooses whether pending changes are
			// rendered before the snapshot.
			LayoutIfNeeded ();
			var context = UIGraphics.GetCurrentContext ();
			var bounds = Bounds;
			if (context == null || bounds.Width <= 0 || bounds.Height <= 0)
				return false;
			context.Canvas.Save ();
			context.Canvas.Translate (rect.X, rect.Y);
			context.Canvas.Scale (rect.Width / bounds.Width, rect.Height / bounds.Height);
			DrawHierarchy (this, context);
			context.Canvas.Restore ();
			return true;
		}

		// Draws view and its subviews with the view's top-left corner at the context's origin.
		internal static void DrawHierarchy (UIView view, CGContext context)
		{
			if (view.Hidden || view.Alpha <= 0)
				return;
			var bounds = view.Bounds;
			using (var area = new SKRoundRect (new SKRect (0, 0, bounds.Width, bounds.Height), view.Layer.CornerRadius))
				DrawLayer (view, context, area);
		}

		static void DrawLayer (UIView view, CGContext context, SKRoundRect area)
		{
			var canvas = context.Canvas;
			var bounds = view.Bounds;
			var layer = view.Layer;
			int count = canvas.Save ();
			if (view.Alpha < 1)
				using (var paint = new SKPaint { Color = SKColors.White.WithAlpha ((byte) (view.Alpha * 255)) })
					canvas.SaveLayer (paint);
			if (view.ClipsToBounds || layer.MasksToBounds)
				canvas.ClipRoundRect (area, SKClipOperation.Intersect, true);

			if (view.BackgroundColor != null)
				using (var paint = new SKPaint { IsAntialias = true, Color = ToSKColor (view.BackgroundColor) })
					canvas.DrawRoundRect (area, paint);

			DrawContent (view, context, new RectangleF (PointF.Empty, bounds.Size));

			canvas.Save ();
			canvas.Translate (-bounds.X, -bounds.Y);
			context.SaveState ();
			view.Draw (bounds);
			context.RestoreState ();
			foreach (var subview in view.Subviews) {
				canvas.Save ();
				canvas.Translate (subview.Frame.X, subview.Frame.Y);
				DrawHierarchy (subview, context);
				canvas.Restore ();
			}
			canvas.Restore ();

			// Layer shadows are not drawn here, though UIKit's snapshot includes them.
			if (layer.BorderWidth > 0 && layer.BorderColor != null) {
				using (var inner = new SKRoundRect (area.Rect, layer.CornerRadius))
				using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = layer.BorderWidth, Color = layer.BorderColor.ToSKColor () }) {
					inner.Inflate (-layer.BorderWidth / 2, -layer.BorderWidth / 2);
					canvas.DrawRoundRect (inner, paint);
				}
			}
			canvas.RestoreToCount (count);
		}

		// What UIKit's own classes show: an image view's image (read through the image selector), a label's text, a button's title.
		static void DrawContent (UIView view, CGContext context, RectangleF rect)
		{
			// Only image views, labels and buttons get built-in content here; UIKit renders the
			// content of every visible view, text fields and other controls included.
			if (view is UIImageView) {
				var image = Runtime.GetNSObject<UIImage> (Messaging.IntPtr_objc_msgSend (view.Handle, Selector.GetHandle ("image")));
				if (image != null)
					image.Draw (FitImage (image.Size, rect, view.ContentMode));
			}
			var label = view as UILabel;
			if (label != null && !string.IsNullOrEmpty (label.Text))
				NSString.DrawText (context, label.Text, label.Font, ToSKColor (label.TextColor), rect, label.TextAlignment, label.Lines != 1);
			var button = view as UIButton;
			if (button != null)
				DrawButton (button, context, rect);
		}

		// The background image fills the button; the image and the title sit side by side in the middle.
		static void DrawButton (UIButton button, CGContext context, RectangleF rect)
		{
			if (button.CurrentBackgroundImage != null)
				button.CurrentBackgroundImage.Draw (rect);
			var image = button.CurrentImage;
			var title = button.CurrentTitle;
			float imageWidth = image == null ? 0 : image.Size.Width;
			float titleWidth = string.IsNullOrEmpty (title) ? 0 : NSString.Measure (title, button.Font, 0).Width;
			float x = rect.X + (rect.Width - imageWidth - titleWidth) / 2;
			if (image != null)
				image.Draw (new RectangleF (x, rect.Y + (rect.Height - image.Size.Height) / 2, image.Size.Width, image.Size.Height));
			if (titleWidth > 0)
				NSString.DrawText (context, title, button.Font, ToSKColor (button.CurrentTitleColor), new RectangleF (x + imageWidth, rect.Y, titleWidth, rect.Height), UITextAlignment.Left, false);
		}

		static SKColor ToSKColor (UIColor color)
		{
			return color == null ? SKColors.Black : color.CGColor.ToSKColor ();
		}

		static RectangleF FitImage (SizeF size, RectangleF rect, UIViewContentMode mode)
		{
			if (size.Width <= 0 || size.Height <= 0)
				return rect;
			float sx = rect.Width / size.Width, sy = rect.Height / size.Height, s;
			switch (mode) {
			case UIViewContentMode.ScaleAspectFit:
				s = Math.Min (sx, sy);
				break;
			case UIViewContentMode.ScaleAspectFill:
				s = Math.Max (sx, sy);
				break;
			case UIViewContentMode.Center:
				s = 1;
				break;
			default:
				return rect;
			}
			return new RectangleF (rect.X + (rect.Width - size.Width * s) / 2, rect.Y + (rect.Height - size.Height * s) / 2, size.Width * s, size.Height * s);
		}
	}
}
