/*
 * Presents a PlaceholderView built from caption text, optional subtext and a style, and reads
 * ActualType and ActualObject back from that view.
 */
using System;

using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	public class PlaceholderViewController : UIViewController, IPlaceholder
	{
		public PlaceholderViewController(string text, PlaceholderStyle style, Type actualType = null, object actualObject = null)
		{
			View = new PlaceholderView (text, style, actualType, actualObject);
		}

		public PlaceholderViewController(string text, string subtext, PlaceholderStyle style, Type actualType = null, object actualObject = null)
		{
			View = new PlaceholderView (text, subtext, style, actualType, actualObject);
		}


		public Type ActualType {
			get {
				// The cast assumes View is still the PlaceholderView set in a constructor;
				// replacing View with another view type makes it throw.
				return ((PlaceholderView)View).ActualType;
			}
		}

		public object ActualObject { 
			get {
				return ((PlaceholderView)View).ActualObject;
			}
		}

		public override string ToString ()
		{
			return string.Format ("[PlaceholderViewController: ActualType={0}: {1}]", ActualType, View);
		}
	}
}
