// Stand-in for the iOS UIKit binding: UIControl, the state that controls share.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// State combines only Selected and Highlighted; unlike UIKit's, it never includes Disabled.
	/// </summary>
	public class UIControl : UIView
	{
		public UIControl ()
		{
		}

		public UIControl (IntPtr handle) : base (handle)
		{
		}

		public UIControl (RectangleF frame) : base (frame)
		{
		}

		[Export ("selected")]
		public bool Selected { get; set; }

		[Export ("highlighted")]
		public bool Highlighted { get; set; }

		public UIControlContentHorizontalAlignment HorizontalAlignment { get; set; }

		public UIControlContentVerticalAlignment VerticalAlignment { get; set; }

		public UIControlState State {
			get {
				var state = UIControlState.Normal;
				if (Selected)
					state |= UIControlState.Selected;
				if (Highlighted)
					state |= UIControlState.Highlighted;
				return state;
			}
		}
	}
}
