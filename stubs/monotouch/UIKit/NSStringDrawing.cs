// Stand-in for the iOS UIKit binding: the NSString drawing and measuring additions, text laid out with SkiaSharp.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.CoreGraphics;
using MonoTouch.UIKit;
using SkiaSharp;

namespace MonoTouch.Foundation
{
	public partial class NSString
	{
		// Draws at point with the current context's fill colour.
		public SizeF DrawString (PointF point, UIFont font)
		{
			var context = UIGraphics.GetCurrentContext ();
			var size = StringSize (font);
			if (context != null)
				DrawText (context, ToString (), font, context.FillColor, new RectangleF (point, size), UITextAlignment.Left, false);
			return size;
		}

		// Attributed-string defaults: Helvetica 12, black.
		public void DrawString (PointF point, UIStringAttributes attributes)
		{
			var context = UIGraphics.GetCurrentContext ();
			if (context == null)
				return;
			var font = attributes.Font ?? UIFont.FromName ("Helvetica", 12);
			var color = attributes.ForegroundColor == null ? SKColors.Black : attributes.ForegroundColor.CGColor.ToSKColor ();
			DrawText (context, ToString (), font, color, new RectangleF (point, StringSize (font)), UITextAlignment.Left, false);
		}

		public SizeF StringSize (UIFont font)
		{
			return Measure (ToString (), font, 0);
		}

		// Wraps at the constrained width; the height is cut at the constrained height.
		public SizeF StringSize (UIFont font, SizeF constrainedToSize)
		{
			var size = Measure (ToString (), font, constrainedToSize.Width);
			return new SizeF (size.Width, Math.Min (size.Height, constrainedToSize.Height));
		}

		internal static SizeF Measure (string text, UIFont font, float maxWidth)
		{
			using (var skFont = font.ToSKFont ()) {
				var lines = Lines (text, skFont, maxWidth);
				float width = 0;
				foreach (var line in lines)
					width = Math.Max (width, skFont.MeasureText (line));
				return new SizeF ((float) Math.Ceiling (width), (float) Math.Ceiling (lines.Count * skFont.Spacing));
			}
		}

		// Lines of text, broken at newlines and, when maxWidth is positive, between words to fit it.
		static List<string> Lines (string text, SKFont font, float maxWidth)
		{
			var lines = new List<string> ();
			foreach (var paragraph in (text ?? "").Split ('\n')) {
				if (maxWidth <= 0) {
					lines.Add (paragraph);
					continue;
				}
				var line = "";
				foreach (var word in paragraph.Split (' ')) {
					var candidate = line.Length == 0 ? word : line + " " + word;
					if (line.Length > 0 && font.MeasureText (candidate) > maxWidth) {
						lines.Add (line);
						line = word;
					} else {
						line = candidate;
					}
				}
				lines.Add (line);
			}
			return lines;
		}

		// Draws the lines of text in rect (wrapped when wrap is set), centred vertically when rect is taller than the text.
		internal static void DrawText (CGContext context, string text, UIFont font, SKColor color, RectangleF rect, UITextAlignment alignment, bool wrap)
		{
			using (var skFont = font.ToSKFont ())
			using (var paint = new SKPaint ()) {
				paint.IsAntialias = true;
				paint.Color = color;
				var lines = Lines (text, skFont, wrap ? rect.Width : 0);
				float y = rect.Y + Math.Max (0, (rect.Height - lines.Count * skFont.Spacing) / 2) - skFont.Metrics.Ascent;
				foreach (var line in lines) {
					float x = rect.X;
					if (alignment == UITextAlignment.Center)
						x = rect.X + (rect.Width - skFont.MeasureText (line)) / 2;
					else if (alignment == UITextAlignment.Right)
						x = rect.Right - skFont.MeasureText (line);
					context.Canvas.DrawText (line, x, y, skFont, paint);
					y += skFont.Spacing;
				}
			}
		}
	}
}
