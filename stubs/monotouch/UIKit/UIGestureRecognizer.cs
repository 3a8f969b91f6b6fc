// Stand-in for the iOS UIKit binding: the gesture recognizers, created from documents and otherwise inert.
using System;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Empty in this stub: there is no target, action or state, so no gesture is ever recognized,
	/// unlike UIKit, where an attached recognizer tracks touches and sends its action.
	/// </summary>
	public class UIGestureRecognizer : NSObject
	{
		public UIGestureRecognizer ()
		{
		}

		public UIGestureRecognizer (IntPtr handle) : base (handle)
		{
		}
	}

	public class UITapGestureRecognizer : UIGestureRecognizer
	{
		public UITapGestureRecognizer ()
		{
		}

		public UITapGestureRecognizer (IntPtr handle) : base (handle)
		{
		}
	}

	public class UILongPressGestureRecognizer : UIGestureRecognizer
	{
		public UILongPressGestureRecognizer ()
		{
		}

		public UILongPressGestureRecognizer (IntPtr handle) : base (handle)
		{
		}
	}

	public class UIPanGestureRecognizer : UIGestureRecognizer
	{
		public UIPanGestureRecognizer ()
		{
		}

		public UIPanGestureRecognizer (IntPtr handle) : base (handle)
		{
		}
	}

	public class UIScreenEdgePanGestureRecognizer : UIPanGestureRecognizer
	{
		public UIScreenEdgePanGestureRecognizer ()
		{
		}

		public UIScreenEdgePanGestureRecognizer (IntPtr handle) : base (handle)
		{
		}
	}

	public class UIPinchGestureRecognizer : UIGestureRecognizer
	{
		public UIPinchGestureRecognizer ()
		{
		}

		public UIPinchGestureRecognizer (IntPtr handle) : base (handle)
		{
		}
	}

	public class UIRotationGestureRecognizer : UIGestureRecognizer
	{
		public UIRotationGestureRecognizer ()
		{
		}

		public UIRotationGestureRecognizer (IntPtr handle) : base (handle)
		{
		}
	}

	public class UISwipeGestureRecognizer : UIGestureRecognizer
	{
		public UISwipeGestureRecognizer ()
		{
		}

		public UISwipeGestureRecognizer (IntPtr handle) : base (handle)
		{
		}
	}
}
