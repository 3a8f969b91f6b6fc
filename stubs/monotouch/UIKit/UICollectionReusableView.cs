// Stand-in for the iOS UIKit binding: the reusable views of a collection view (supplementary views and cells) and the section kind keys.
using System;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Reusable views keep only their reuse identifier; a cell's content view is made on first read
	/// and resized to the cell's bounds on each layout.
	/// </summary>
	public class UICollectionReusableView : UIView
	{
		public UICollectionReusableView ()
		{
		}

		public UICollectionReusableView (IntPtr handle) : base (handle)
		{
		}

		public NSString ReuseIdentifier { get; internal set; }
	}

	public class UICollectionViewCell : UICollectionReusableView
	{
		UIView contentView;

		public UICollectionViewCell ()
		{
		}

		public UICollectionViewCell (IntPtr handle) : base (handle)
		{
		}

		public UIView ContentView {
			get {
				if (contentView == null) {
					contentView = new UIView (Bounds);
					InsertSubview (contentView, 0);
				}
				return contentView;
			}
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			ContentView.Frame = Bounds;
		}
	}

	public static class UICollectionElementKindSectionKey
	{
		static readonly NSString header = new NSString ("UICollectionElementKindSectionHeader");
		static readonly NSString footer = new NSString ("UICollectionElementKindSectionFooter");

		public static NSString Header {
			get { return header; }
		}

		public static NSString Footer {
			get { return footer; }
		}
	}
}
