// Stand-in for the iOS UIKit binding: UICollectionView, which asks its data source for cells and supplementary views and places them with its layout.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Views are found by kind and reuse identifier in registeredClasses, and placed by kind,
	/// section and item keys in shown. ReloadData only flags a reload, so the next LayoutSubviews
	/// prepares the layout, sets ContentSize, rebuilds the views once and then moves every shown
	/// view to its frame.
	/// </summary>
	public class UICollectionView : UIScrollView
	{
		UICollectionViewLayout layout;
		UICollectionViewDataSource dataSource;
		UIView backgroundView;
		bool needsReload = true;
		readonly Dictionary<string, Type> registeredClasses = new Dictionary<string, Type> ();
		readonly List<KeyValuePair<string, UIView>> shown = new List<KeyValuePair<string, UIView>> ();

		public UICollectionView ()
		{
		}

		public UICollectionView (IntPtr handle) : base (handle)
		{
		}

		public UICollectionView (RectangleF frame, UICollectionViewLayout layout) : base (frame)
		{
			CollectionViewLayout = layout;
		}

		public UICollectionViewLayout CollectionViewLayout {
			get { return layout; }
			set {
				layout = value;
				if (value != null)
					value.CollectionView = this;
				SetNeedsLayout ();
			}
		}

		public UICollectionViewDataSource DataSource {
			get { return dataSource; }
			set {
				dataSource = value;
				ReloadData ();
			}
		}

		public NSObject WeakDelegate { get; set; }

		public UIView BackgroundView {
			get { return backgroundView; }
			set {
				if (backgroundView != null && backgroundView.Superview == this)
					backgroundView.RemoveFromSuperview ();
				backgroundView = value;
				if (value != null) {
					value.Frame = Bounds;
					InsertSubview (value, 0);
				}
			}
		}

		static string ClassKey (string kind, NSString identifier)
		{
			return kind + ":" + identifier;
		}

		static string KindName (UICollectionElementKindSection kind)
		{
			return (kind == UICollectionElementKindSection.Header ? UICollectionElementKindSectionKey.Header : UICollectionElementKindSectionKey.Footer).ToString ();
		}

		public void RegisterClassForCell (Type cellType, NSString reuseIdentifier)
		{
			registeredClasses [ClassKey (UICollectionViewFlowLayout.CellKind, reuseIdentifier)] = cellType;
		}

		public void RegisterClassForSupplementaryView (Type viewType, UICollectionElementKindSection section, NSString reuseIdentifier)
		{
			registeredClasses [ClassKey (KindName (section), reuseIdentifier)] = viewType;
		}

		// Each dequeue makes a new instance of the class registered for the identifier.
		UICollectionReusableView Dequeue (string kind, NSString reuseIdentifier)
		{
			Type type;
			if (!registeredClasses.TryGetValue (ClassKey (kind, reuseIdentifier), out type))
				throw new InvalidOperationException (string.Format ("could not dequeue a view of kind: {0} with identifier {1} - must register a nib or a class for the identifier", kind, reuseIdentifier));
			var view = (UICollectionReusableView) Activator.CreateInstance (type);
			view.ReuseIdentifier = reuseIdentifier;
			return view;
		}

		public NSObject DequeueReusableCell (NSString reuseIdentifier, NSIndexPath indexPath)
		{
			return Dequeue (UICollectionViewFlowLayout.CellKind, reuseIdentifier);
		}

		public NSObject DequeueReusableSupplementaryView (UICollectionElementKindSection kind, NSString reuseIdentifier, NSIndexPath indexPath)
		{
			return Dequeue (KindName (kind), reuseIdentifier);
		}

		public void ReloadData ()
		{
			needsReload = true;
			SetNeedsLayout ();
		}

		public int NumberOfSections ()
		{
			return dataSource == null ? 0 : dataSource.NumberOfSections (this);
		}

		public UICollectionViewLayoutAttributes GetLayoutAttributesForItem (NSIndexPath indexPath)
		{
			return Attributes (UICollectionViewFlowLayout.CellKind, indexPath);
		}

		public UICollectionViewLayoutAttributes GetLayoutAttributesForSupplementaryElement (NSString kind, NSIndexPath indexPath)
		{
			return Attributes (kind.ToString (), indexPath);
		}

		UICollectionViewLayoutAttributes Attributes (string kind, NSIndexPath indexPath)
		{
			if (layout == null)
				return null;
			layout.Prepare ();
			return layout.Find (kind, indexPath.Section, indexPath.Item);
		}

		// Views are asked for once per reload; a later layout only moves them to their new places.
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			if (backgroundView != null)
				backgroundView.Frame = Bounds;
			if (layout == null)
				return;
			layout.Prepare ();
			ContentSize = layout.CollectionViewContentSize;
			if (needsReload) {
				needsReload = false;
				Reload ();
			}
			foreach (var item in shown) {
				UICollectionViewLayoutAttributes attributes;
				var parts = item.Key.Split (':');
				attributes = layout.Find (parts [0], int.Parse (parts [1]), int.Parse (parts [2]));
				if (attributes != null)
					item.Value.Frame = attributes.Frame;
			}
		}

		/// <summary>
		/// Asks the data source for the cell of every item in every section at once, unlike UIKit,
		/// which asks only for the cells about to be visible.
		/// </summary>
		void Reload ()
		{
			var old = new List<KeyValuePair<string, UIView>> (shown);
			shown.Clear ();
			var sections = NumberOfSections ();
			for (int s = 0; s < sections; s++) {
				ShowSupplementary (UICollectionElementKindSectionKey.Header, s);
				var count = dataSource.GetItemsCount (this, s);
				for (int i = 0; i < count; i++)
					Show (UICollectionViewFlowLayout.CellKind, s, i, dataSource.GetCell (this, NSIndexPath.FromItemSection (i, s)));
				ShowSupplementary (UICollectionElementKindSectionKey.Footer, s);
			}
			foreach (var item in old)
				if (item.Value.Superview == this && !shown.Exists (p => p.Value == item.Value))
					item.Value.RemoveFromSuperview ();
		}

		// UIKit asks for a header or footer only when the layout gives it a size.
		void ShowSupplementary (NSString kind, int section)
		{
			var attributes = layout.Find (kind.ToString (), section, 0);
			if (attributes == null || attributes.Frame.Width <= 0 || attributes.Frame.Height <= 0)
				return;
			Show (kind.ToString (), section, 0, dataSource.GetViewForSupplementaryElement (this, kind, NSIndexPath.FromItemSection (0, section)));
		}

		void Show (string kind, int section, int item, UIView view)
		{
			if (view == null)
				return;
			shown.Add (new KeyValuePair<string, UIView> (UICollectionViewLayoutAttributes.Key (kind, section, item), view));
			if (view.Superview != this)
				AddSubview (view);
		}
	}
}
