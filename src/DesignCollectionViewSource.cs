/*
 * Feeds a collection view from the XML definition held in a ParseContext, with a single section
 * whose cells are the children of the "cells" element. For each cell or header/footer it dequeues
 * a native view, clears cached parse results for that definition and parses it again into the
 * view. It then records any missing-reuse-identifier error on the matching proxied model object
 * and draws a 1-point white border. The extension class at the end turns an index path into the
 * matching cell element.
 */
using System;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System.Xml.Linq;
using System.Collections.Generic;

namespace MonoTouch.Design {
	public class DesignCollectionViewSource : UICollectionViewDataSource {
		/// <summary>
		/// Fallback identifiers used when a definition has no usable reuseIdentifier; the
		/// placeholder ones are registered here for header or footer slots that have no definition.
		/// </summary>
		public const string DefaultCellId = "__defaultCell";
		public const string DefaultHeaderId = "__defaultHeader";
		public const string DefaultFooterId = "__defaultFooter";
		public const string PlaceholderHeaderId = "__placeholderHeader";
		public const string PlaceholderFooterId = "__placeholderFooter";

		ParseContext context;

		public DesignCollectionViewSource (ParseContext context)
		{
			this.context = context;
		}

		public override UICollectionViewCell GetCell (UICollectionView collectionView, NSIndexPath indexPath)
		{
			Xamarin.Designer.ProxiedException exception = null;
			var cellDefinition = context.CellElement (indexPath);
			var reuseIdentifier = cellDefinition.AttributeOrDefault ("reuseIdentifier");
			// A missing or blank identifier does not stop rendering: the error is kept and the
			// default id is used so a view can still be dequeued.
			if (string.IsNullOrWhiteSpace (reuseIdentifier)) {
				exception = new Xamarin.Designer.ProxiedException ("Collection view cells must have reuse identifiers.");
				reuseIdentifier = DefaultCellId;
			}
			var cell = (UICollectionViewCell) collectionView.DequeueReusableCell (new NSString (reuseIdentifier), indexPath);

			Reparse (cellDefinition, cell, exception);

			// The proxied cell is found by the same item index as its definition, so the order of
			// Subviews must match the order of the cell elements.
			var proxiedCell = ((ProxiedCollectionView) context.ModelObject).Subviews [indexPath.Item];
			proxiedCell.SetError (exception);
			AddWhiteBorder (cell);

			return cell;
		}

		public override UICollectionReusableView GetViewForSupplementaryElement (UICollectionView collectionView, NSString elementKind, NSIndexPath indexPath)
		{
			XElement definition = null;
			string reuseIdentifier = null;
			string defaultReuseIdentifier = null;
			Xamarin.Designer.ProxiedException exception = null;
			UICollectionElementKindSection section;

			// Only header and footer kinds are handled; any other kind throws
			// NotImplementedException.
			if (elementKind == UICollectionElementKindSectionKey.Header) {
				section = UICollectionElementKindSection.Header;

				definition = context.AsXElement.ElementByKey ("sectionHeaderView");
				// With no header definition a plain UICollectionReusableView class is registered
				// under the placeholder id, and the view dequeued below is returned without
				// parsing or a border.
				if (definition == null) {
					reuseIdentifier = PlaceholderHeaderId;
					collectionView.RegisterClassForSupplementaryView (typeof (UICollectionReusableView), UICollectionElementKindSection.Header, new NSString (reuseIdentifier));
				} else {
					defaultReuseIdentifier = DefaultHeaderId;
				}

			} else if (elementKind == UICollectionElementKindSectionKey.Footer) {
				section = UICollectionElementKindSection.Footer;

				definition = context.AsXElement.ElementByKey ("sectionFooterView");
				if (definition == null) {
					reuseIdentifier = PlaceholderFooterId;
					collectionView.RegisterClassForSupplementaryView (typeof (UICollectionReusableView), UICollectionElementKindSection.Footer, new NSString (reuseIdentifier));
				} else {
					defaultReuseIdentifier = DefaultFooterId;
				}
			} else {
				throw new NotImplementedException (elementKind.ToString ());
			}
			// The identifier is still null only when a definition exists, so reading its attribute
			// here cannot hit a null definition.
			if (string.IsNullOrWhiteSpace (reuseIdentifier)) {
				reuseIdentifier = definition.AttributeOrDefault ("reuseIdentifier");
				if (string.IsNullOrWhiteSpace (reuseIdentifier)) {
					exception = new Xamarin.Designer.ProxiedException ("Collection view header or footer views must have reuse identifiers.");
					reuseIdentifier = defaultReuseIdentifier;
				}
			}
			var supplementaryView = (UICollectionReusableView) collectionView.DequeueReusableSupplementaryView (section, new NSString (reuseIdentifier), indexPath);

			// Only defined headers and footers are reparsed and given an error and border;
			// placeholders are returned as dequeued.
			if (definition != null) {
				Reparse (definition, supplementaryView, exception);

				ProxiedCollectionReusableView proxiedSupplementaryView = null;
				switch (section) {
				case UICollectionElementKindSection.Header:
					proxiedSupplementaryView = ((ProxiedCollectionView) context.ModelObject).HeaderView;
					break;
				case UICollectionElementKindSection.Footer:
					proxiedSupplementaryView = ((ProxiedCollectionView) context.ModelObject).FooterView;
					break;
				}
				proxiedSupplementaryView.SetError (exception);
				AddWhiteBorder (supplementaryView);
			}

			return supplementaryView;
		}

		public override int NumberOfSections (UICollectionView collectionView)
		{
			return 1;
		}

		public override int GetItemsCount (UICollectionView collectionView, int section)
		{
			return context.CellCount ();
		}

		// to update the cell in the simulator, we need to re-parse the cell definition
		void Reparse (XElement definition, UIView native, Xamarin.Designer.ProxiedException error)
		{
			// Removes the cached entry for every id in the definition and its descendants, so
			// ParseCore rebuilds these objects rather than reusing earlier results.
			foreach (var v in definition.DescendantsAndSelf ()) {
				var id = v.GetId ();
				if (id != null)
					context.Cache.Remove (id);
			}
			// Removes the "frame" element from the definition itself, so the change stays in the
			// XML after this call.
			definition.RemoveByKey ("frame");

			var cellContext = new ParseContext (context, definition);
			// The error, which may be null, is passed to the parser together with the native view
			// to fill.
			context.Parser.ParseCore (cellContext, native, error);
		}

		static void AddWhiteBorder (UIView view)
		{
			view.Layer.BorderColor = UIColor.White.CGColor;
			view.Layer.BorderWidth = 1;
		}
	}

	static class ParseContextCollectionViewEx {
		public static XElement CellsElement (this ParseContext context)
		{
			return context.AsXElement.Element ("cells");
		}

		public static int CellCount (this ParseContext context)
		{
			var cells = CellsElement (context);
			// A definition without a "cells" element counts as zero items.
			return cells != null ? cells.Elements ().Count () : 0;
		}

		public static XElement CellElement (this ParseContext context, NSIndexPath indexPath)
		{
			// Unlike CellCount, this needs the "cells" element and an Item below the child count;
			// otherwise it throws.
			return CellsElement (context).Elements ().ElementAt (indexPath.Item);
		}
	}
}
