// Stand-in for the iOS SceneKit binding: the scene view, which the designer replaces with a placeholder.
using System;
using MonoTouch.UIKit;

namespace MonoTouch.SceneKit
{
	public class SCNView : UIView
	{
		public SCNView ()
		{
		}

		public SCNView (IntPtr handle) : base (handle)
		{
		}
	}
}
