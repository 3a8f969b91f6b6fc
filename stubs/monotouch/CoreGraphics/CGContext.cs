// Stand-in for the iOS CoreGraphics binding: CGContext, drawing on a SkiaSharp canvas in points.
using System;
using System.Collections.Generic;
using System.Drawing;
using SkiaSharp;

namespace MonoTouch.CoreGraphics
{
	public class CGContext : IDisposable
	{
		class State
		{
			public SKColor Fill = SKColors.Black;
			public SKColor Stroke = SKColors.Black;
			public float LineWidth = 1;
			public float [] Dash;
			public float DashPhase;
			public SizeF ShadowOffset;
			public float ShadowBlur;
			public bool Shadow;

			public State Copy ()
			{
				return (State) MemberwiseClone ();
			}
		}

		SKCanvas canvas;
		State state = new State ();
		Stack<State> saved = new Stack<State> ();
		SKPath path = new SKPath ();

		internal CGContext (SKCanvas canvas)
		{
			this.canvas = canvas;
		}

		internal SKCanvas Canvas {
			get { return canvas; }
		}

		internal SKColor FillColor {
			get { return state.Fill; }
		}

		// The context belongs to its image context: disposing the wrapper leaves the canvas alone.
		public void Dispose ()
		{
		}

		public void SaveState ()
		{
			saved.Push (state.Copy ());
			canvas.Save ();
		}

		public void RestoreState ()
		{
			if (saved.Count == 0)
				return;
			state = saved.Pop ();
			canvas.Restore ();
		}

		public void SetFillColor (CGColor color)
		{
			state.Fill = color.ToSKColor ();
		}

		public void SetStrokeColor (CGColor color)
		{
			state.Stroke = color.ToSKColor ();
		}

		public void SetLineWidth (float width)
		{
			state.LineWidth = width;
		}

		public void SetLineDash (float phase, float [] lengths)
		{
			state.Dash = lengths == null || lengths.Length == 0 ? null : (float []) lengths.Clone ();
			state.DashPhase = phase;
		}

		public void SetShadow (SizeF offset, float blur)
		{
			state.Shadow = true;
			state.ShadowOffset = offset;
			state.ShadowBlur = blur;
		}

		public void BeginPath ()
		{
			path.Reset ();
		}

		public void MoveTo (float x, float y)
		{
			path.MoveTo (x, y);
		}

		public void AddLineToPoint (float x, float y)
		{
			path.LineTo (x, y);
		}

		public void AddPath (CGPath p)
		{
			path.AddPath (p.Path);
		}

		public void AddEllipseInRect (RectangleF rect)
		{
			path.AddOval (ToSK (rect));
		}

		public void Clip ()
		{
			canvas.ClipPath (path, SKClipOperation.Intersect, true);
			path.Reset ();
		}

		public void FillPath ()
		{
			using (var paint = MakePaint (false))
				canvas.DrawPath (path, paint);
			path.Reset ();
		}

		public void StrokePath ()
		{
			using (var paint = MakePaint (true))
				canvas.DrawPath (path, paint);
			path.Reset ();
		}

		public void FillRect (RectangleF rect)
		{
			using (var paint = MakePaint (false))
				canvas.DrawRect (ToSK (rect), paint);
		}

		public void StrokeRect (RectangleF rect)
		{
			using (var paint = MakePaint (true))
				canvas.DrawRect (ToSK (rect), paint);
		}

		public void StrokeRectWithWidth (RectangleF rect, float width)
		{
			using (var paint = MakePaint (true)) {
				paint.StrokeWidth = width;
				canvas.DrawRect (ToSK (rect), paint);
			}
		}

		// Fills the clip with the gradient along start-end; beyond the ends only when the options ask.
		public void DrawLinearGradient (CGGradient gradient, PointF startPoint, PointF endPoint, CGGradientDrawingOptions options)
		{
			var colors = new SKColor [gradient.Colors.Length];
			for (int i = 0; i < colors.Length; i++)
				colors [i] = gradient.Colors [i].ToSKColor ();
			// In this stub either flag extends the gradient past both ends, unlike CoreGraphics,
			// where each flag extends only its own side: before the start or after the end.
			var extend = (options & (CGGradientDrawingOptions.DrawsBeforeStartLocation | CGGradientDrawingOptions.DrawsAfterEndLocation)) != 0;
			using (var paint = new SKPaint ()) {
				paint.IsAntialias = true;
				paint.Shader = SKShader.CreateLinearGradient (new SKPoint (startPoint.X, startPoint.Y), new SKPoint (endPoint.X, endPoint.Y),
					colors, null, extend ? SKShaderTileMode.Clamp : SKShaderTileMode.Decal);
				canvas.DrawPaint (paint);
			}
		}

		internal SKPaint MakePaint (bool stroke)
		{
			var paint = new SKPaint ();
			paint.IsAntialias = true;
			paint.Color = stroke ? state.Stroke : state.Fill;
			if (stroke) {
				paint.Style = SKPaintStyle.Stroke;
				paint.StrokeWidth = state.LineWidth;
				if (state.Dash != null)
					paint.PathEffect = SKPathEffect.CreateDash (state.Dash, state.DashPhase);
			}
			if (state.Shadow) {
				var sigma = state.ShadowBlur / 2;
				paint.ImageFilter = SKImageFilter.CreateDropShadow (state.ShadowOffset.Width, state.ShadowOffset.Height, sigma, sigma, new SKColor (0, 0, 0, 85));
			}
			return paint;
		}

		internal static SKRect ToSK (RectangleF rect)
		{
			return new SKRect (rect.Left, rect.Top, rect.Right, rect.Bottom);
		}
	}
}
