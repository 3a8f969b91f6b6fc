using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace CustomControls
{
	// Its managed default constructor only works in a running app; the designer never runs it.
	[Register ("ThrowingCtorView")]
	public class ThrowingCtorView : UIView
	{
		public ThrowingCtorView ()
		{
			throw new InvalidOperationException ("ThrowingCtorView constructor ran");
		}

		public ThrowingCtorView (IntPtr handle) : base (handle)
		{
		}
	}

	[Register ("ThrowingDrawView")]
	public class ThrowingDrawView : UIView
	{
		public ThrowingDrawView (IntPtr handle) : base (handle)
		{
		}

		public override void Draw (RectangleF rect)
		{
			throw new InvalidOperationException ("ThrowingDrawView cannot draw");
		}
	}

	[Register ("ThrowingStaticView")]
	public class ThrowingStaticView : UIView
	{
		static ThrowingStaticView ()
		{
			throw new InvalidOperationException ("ThrowingStaticView static constructor");
		}

		public ThrowingStaticView (IntPtr handle) : base (handle)
		{
		}
	}

	// No view: a document that uses it as a view's custom class gets the "not a subclass" error.
	[Register ("NotAView")]
	public class NotAView : NSObject
	{
		public NotAView (IntPtr handle) : base (handle)
		{
		}
	}
}
