// Stand-in for the watch simulator's PepperUICore table cell (PUICTableViewCell): a plain view holding one table row.
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.SockPuppetGizmo
{
	[Register ("PUICTableViewCell")]
	public class PUICTableViewCell : UIView
	{
		public PUICTableViewCell ()
		{
		}

		public PUICTableViewCell (IntPtr handle) : base (handle)
		{
		}
	}
}
