// Stand-in for the iOS UIKit binding: UICollectionViewController, whose view is a collection view with its layout.
using System;

namespace MonoTouch.UIKit
{
	public class UICollectionViewController : UIViewController
	{
		UICollectionViewLayout layout;

		public UICollectionViewController ()
		{
		}

		public UICollectionViewController (IntPtr handle) : base (handle)
		{
		}

		public UICollectionViewController (UICollectionViewLayout layout)
		{
			this.layout = layout;
		}

		public override void LoadView ()
		{
			View = new UICollectionView (UIScreen.MainScreen.Bounds, layout ?? new UICollectionViewFlowLayout ());
		}
	}
}
