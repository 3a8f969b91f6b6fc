// Stand-in for the iOS UIKit binding: the collection view layouts; the flow layout places items in lines and section headers and footers around them.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Attributes are stored under kind:section:item keys and rebuilt in full by Prepare before
	/// each query and layout. The flow layout walks the sections along the scroll direction and
	/// starts a new line when an item would pass the far inset, unless it is first in its line.
	/// </summary>
	public class UICollectionViewLayoutAttributes : NSObject
	{
		public UICollectionViewLayoutAttributes ()
		{
		}

		public UICollectionViewLayoutAttributes (IntPtr handle) : base (handle)
		{
		}

		public RectangleF Frame { get; set; }

		public NSIndexPath IndexPath { get; set; }

		public string RepresentedElementKind { get; set; }

		internal static string Key (string kind, int section, int item)
		{
			return string.Format ("{0}:{1}:{2}", kind, section, item);
		}
	}

	public class UICollectionViewLayout : NSObject
	{
		readonly Dictionary<string, UICollectionViewLayoutAttributes> attributes = new Dictionary<string, UICollectionViewLayoutAttributes> ();

		public UICollectionViewLayout ()
		{
		}

		public UICollectionViewLayout (IntPtr handle) : base (handle)
		{
		}

		public UICollectionView CollectionView { get; internal set; }

		public SizeF CollectionViewContentSize { get; protected set; }

		internal UICollectionViewLayoutAttributes Find (string kind, int section, int item)
		{
			UICollectionViewLayoutAttributes result;
			attributes.TryGetValue (UICollectionViewLayoutAttributes.Key (kind, section, item), out result);
			return result;
		}

		protected void Add (string kind, int section, int item, RectangleF frame)
		{
			attributes [UICollectionViewLayoutAttributes.Key (kind, section, item)] = new UICollectionViewLayoutAttributes {
				Frame = frame,
				IndexPath = NSIndexPath.FromItemSection (item, section),
				RepresentedElementKind = kind
			};
		}

		// Recomputes the attributes of every item and supplementary view.
		internal void Prepare ()
		{
			attributes.Clear ();
			if (CollectionView != null)
				PrepareLayout ();
		}

		public virtual void PrepareLayout ()
		{
		}
	}

	public class UICollectionViewFlowLayout : UICollectionViewLayout
	{
		internal const string CellKind = "UICollectionElementKindCell";
		SizeF itemSize = new SizeF (50, 50);
		float minimumLineSpacing = 10;
		float minimumInteritemSpacing = 10;

		public UICollectionViewFlowLayout ()
		{
		}

		public UICollectionViewFlowLayout (IntPtr handle) : base (handle)
		{
		}

		public SizeF ItemSize {
			get { return itemSize; }
			set { itemSize = value; }
		}

		public float MinimumLineSpacing {
			get { return minimumLineSpacing; }
			set { minimumLineSpacing = value; }
		}

		public float MinimumInteritemSpacing {
			get { return minimumInteritemSpacing; }
			set { minimumInteritemSpacing = value; }
		}

		public SizeF HeaderReferenceSize { get; set; }

		public SizeF FooterReferenceSize { get; set; }

		public UIEdgeInsets SectionInset { get; set; }

		public UICollectionViewScrollDirection ScrollDirection { get; set; }

		// Along the scroll direction: header, top inset, lines of items (wrapped across the view), bottom inset, footer.
		public override void PrepareLayout ()
		{
			var cv = CollectionView;
			var source = cv.DataSource;
			var sizer = cv.WeakDelegate as UICollectionViewDelegateFlowLayout;
			var vertical = ScrollDirection == UICollectionViewScrollDirection.Vertical;
			var bounds = cv.Bounds;
			var extent = vertical ? bounds.Width : bounds.Height;
			var inset = SectionInset;
			var sections = source == null ? 0 : source.NumberOfSections (cv);
			float main = 0;
			for (int s = 0; s < sections; s++) {
				main = Supplementary (UICollectionElementKindSectionKey.Header.ToString (), s, HeaderReferenceSize, main, vertical, bounds);
				main += vertical ? inset.Top : inset.Left;
				float crossStart = vertical ? inset.Left : inset.Top;
				float crossEnd = extent - (vertical ? inset.Right : inset.Bottom);
				float cross = crossStart, line = 0;
				var count = source.GetItemsCount (cv, s);
				for (int i = 0; i < count; i++) {
					var size = sizer == null ? itemSize : sizer.GetSizeForItem (cv, this, NSIndexPath.FromItemSection (i, s));
					var itemCross = vertical ? size.Width : size.Height;
					if (cross > crossStart && cross + itemCross > crossEnd) {
						main += line + minimumLineSpacing;
						cross = crossStart;
						line = 0;
					}
					Add (CellKind, s, i, vertical ? new RectangleF (cross, main, size.Width, size.Height) : new RectangleF (main, cross, size.Width, size.Height));
					// Items advance by exactly MinimumInteritemSpacing, so each line is packed
					// toward its start, whereas UIKit's flow layout spreads a line's spare room
					// between its items.
					cross += itemCross + minimumInteritemSpacing;
					line = Math.Max (line, vertical ? size.Height : size.Width);
				}
				main += line + (vertical ? inset.Bottom : inset.Right);
				main = Supplementary (UICollectionElementKindSectionKey.Footer.ToString (), s, FooterReferenceSize, main, vertical, bounds);
			}
			CollectionViewContentSize = vertical ? new SizeF (bounds.Width, main) : new SizeF (main, bounds.Height);
		}

		float Supplementary (string kind, int section, SizeF size, float main, bool vertical, RectangleF bounds)
		{
			Add (kind, section, 0, vertical ? new RectangleF (0, main, bounds.Width, size.Height) : new RectangleF (main, 0, size.Width, bounds.Height));
			return main + (vertical ? size.Height : size.Width);
		}
	}
}
