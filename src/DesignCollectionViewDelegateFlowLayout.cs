/*
 * Supplies per-item sizes to a collection view's flow layout. An item size comes from the cell
 * definition's "customSize" element when there is one, parsed in a child context, and otherwise
 * from the layout's shared ItemSize.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System.Drawing;

namespace MonoTouch.Design {
	public class DesignCollectionViewDelegateFlowLayout : UICollectionViewDelegateFlowLayout {
		ParseContext context;

		public DesignCollectionViewDelegateFlowLayout (ParseContext context)
		{
			this.context = context;
		}

		public override SizeF GetSizeForItem (UICollectionView collectionView, UICollectionViewLayout layout, NSIndexPath indexPath)
		{
			// Looks up the cell definition by item index, so the "cells" element must exist and
			// hold at least Item + 1 children.
			var cellDefinition = context.CellElement (indexPath);
			var customSize = cellDefinition.ElementByKey ("customSize");
			if (customSize != null)  {
				return (SizeF) context.Parser.ParseCore (new ParseContext (context, customSize));
			} else {
				// The cast assumes the layout is a flow layout.
				return ((UICollectionViewFlowLayout) layout).ItemSize;
			}
		}
	}
}
