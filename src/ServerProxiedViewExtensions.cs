/*
 * Routes frame reads and writes to ConstrainedFrame during a constraint update phase, and to the
 * ordinary frame otherwise.
 */
using System.Drawing;
using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	public static class ServerProxiedViewExtensions
	{
		/// <summary>
		/// With the phase flag set, a view that no constraint affects gets no write at all, and its
		/// frame keeps its old value.
		/// </summary>
		public static void SetFrame (this ProxiedView view, RectangleF frame, bool startConstraintUpdatePhase)
		{
			if (startConstraintUpdatePhase) {
				if (Constraint.HasConstraintsAffecting (view))
					view.ConstrainedFrame = frame;
			} else
				view.SetFrame (frame);
		}

		public static RectangleF GetFrame (this ProxiedView view, bool startConstraintUpdatePhase)
		{
			if (startConstraintUpdatePhase && Constraint.HasConstraintsAffecting (view)) {
				return view.ConstrainedFrame;
			} else {
				return view.Frame;
			}
		}
	}
}
