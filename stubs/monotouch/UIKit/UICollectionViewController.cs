// Stand-in for the iOS UIKit binding: UICollectionViewController, whose view is a collection view with its layout.
using System;
using MonoTouch.Foundation;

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

		public UICollectionViewLayout Layout {
			get { return layout; }
		}

		public UICollectionView CollectionView {
			get { return View as UICollectionView; }
			set { View = value; }
		}

		public bool ClearsSelectionOnViewWillAppear { get; set; }

		public override void LoadView ()
		{
			View = new UICollectionView (UIScreen.MainScreen.Bounds, layout ?? new UICollectionViewFlowLayout ());
		}
	}
}
