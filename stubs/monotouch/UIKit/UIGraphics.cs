// Stand-in for the iOS UIKit binding: UIGraphics, a per-thread stack of SkiaSharp image contexts.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.CoreGraphics;
using SkiaSharp;

namespace MonoTouch.UIKit
{
	public static class UIGraphics
	{
		class ImageContext
		{
			public SKSurface Surface;
			public CGContext Context;
			public float Scale;
		}

		[ThreadStatic]
		static List<ImageContext> stack;

		static List<ImageContext> Stack {
			get {
				if (stack == null)
					stack = new List<ImageContext> ();
				return stack;
			}
		}

		static ImageContext Top {
			get { return Stack.Count == 0 ? null : Stack [Stack.Count - 1]; }
		}

		public static void BeginImageContext (SizeF size)
		{
			BeginImageContextWithOptions (size, false, 1);
		}

		// The image has size * scale pixels; the canvas is scaled so that drawing is in points. An empty size pushes nothing.
		public static void BeginImageContextWithOptions (SizeF size, bool opaque, float scale)
		{
			// A scale of 0 gives 0 pixels here, so nothing is pushed and an error is printed,
			// while UIKit takes 0 to mean the main screen's scale.
			int width = (int) Math.Ceiling (size.Width * scale);
			int height = (int) Math.Ceiling (size.Height * scale);
			if (width <= 0 || height <= 0) {
				Console.Error.WriteLine ("UIGraphicsBeginImageContext() failed to allocate CGBitmapContext: size={0}, scale={1}", size, scale);
				return;
			}
			var info = new SKImageInfo (width, height, SKColorType.Rgba8888, opaque ? SKAlphaType.Opaque : SKAlphaType.Premul);
			var surface = SKSurface.Create (info);
			surface.Canvas.Clear (opaque ? SKColors.Black : SKColors.Transparent);
			surface.Canvas.Scale (scale);
			Stack.Add (new ImageContext { Surface = surface, Context = new CGContext (surface.Canvas), Scale = scale });
		}

		public static CGContext GetCurrentContext ()
		{
			var top = Top;
			return top == null ? null : top.Context;
		}

		public static UIImage GetImageFromCurrentImageContext ()
		{
			var top = Top;
			if (top == null)
				return null;
			top.Surface.Canvas.Flush ();
			return new UIImage (top.Surface.Snapshot (), top.Scale);
		}

		public static void EndImageContext ()
		{
			var top = Top;
			if (top == null)
				return;
			Stack.RemoveAt (Stack.Count - 1);
			top.Surface.Dispose ();
		}
	}
}
