/*
 * Supplies a view controller whose view is an empty RootPlaceholderView, a plain UIView subclass.
 */
using MonoTouch.UIKit;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.Design
{
	class RootPlaceholderView : UIView
	{
		public RootPlaceholderView ()
		{
		}	
	}
	
	class RootPlaceholderViewController : UIViewController
	{
		public RootPlaceholderViewController ()
		{
			View = new RootPlaceholderView ();
		}
	}
}
