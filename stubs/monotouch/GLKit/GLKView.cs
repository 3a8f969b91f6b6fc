// Stand-in for the iOS GLKit binding: the OpenGL view and controller (the designer shows placeholders for them) and their drawable formats.
using System;
using MonoTouch.UIKit;

namespace MonoTouch.GLKit
{
	public class GLKView : UIView
	{
		public GLKView ()
		{
		}

		public GLKView (IntPtr handle) : base (handle)
		{
		}
	}

	public class GLKViewController : UIViewController
	{
		public GLKViewController ()
		{
		}

		public GLKViewController (IntPtr handle) : base (handle)
		{
		}
	}

	public enum GLKViewDrawableDepthFormat
	{
		FormatNone, Format16, Format24,
	}

	public enum GLKViewDrawableMultisample
	{
		None, Sample4x,
	}

	public enum GLKViewDrawableStencilFormat
	{
		FormatNone, Format8,
	}
}
