// Stand-in for the iOS UIKit binding: the collection view's data source and flow layout delegate; the base members give UIKit's defaults.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Base members give one section and no supplementary view; the flow delegate's default size is
	/// the flow layout's ItemSize.
	/// </summary>
	public abstract class UICollectionViewDataSource : NSObject
	{
		public UICollectionViewDataSource ()
		{
		}

		public UICollectionViewDataSource (IntPtr handle) : base (handle)
		{
		}

		public virtual int NumberOfSections (UICollectionView collectionView)
		{
			return 1;
		}

		public abstract int GetItemsCount (UICollectionView collectionView, int section);

		public abstract UICollectionViewCell GetCell (UICollectionView collectionView, NSIndexPath indexPath);

		public virtual UICollectionReusableView GetViewForSupplementaryElement (UICollectionView collectionView, NSString elementKind, NSIndexPath indexPath)
		{
			return null;
		}
	}

	public class UICollectionViewDelegateFlowLayout : NSObject
	{
		public UICollectionViewDelegateFlowLayout ()
		{
		}

		public UICollectionViewDelegateFlowLayout (IntPtr handle) : base (handle)
		{
		}

		public virtual SizeF GetSizeForItem (UICollectionView collectionView, UICollectionViewLayout layout, NSIndexPath indexPath)
		{
			var flow = layout as UICollectionViewFlowLayout;
			return flow == null ? SizeF.Empty : flow.ItemSize;
		}
	}
}
