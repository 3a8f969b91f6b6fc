// Stand-in for the iOS UIKit binding: UITableView, which asks its source for sections, rows, heights, headers and footers and stacks them.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Layout asks the source about every section and row, makes every cell at once and stacks them
	/// in one pass, whereas UIKit asks only for the rows in view and reuses cells.
	/// </summary>
	public class UITableView : UIScrollView
	{
		class Section
		{
			public RectangleF Rect, HeaderRect, FooterRect;
			public RectangleF [] Rows;
			public UIView Header, Footer;
		}

		UITableViewStyle style;
		UITableViewSource source;
		UIView tableHeaderView;
		UIView tableFooterView;
		float rowHeight = 44;
		float sectionHeaderHeight = 22;
		float sectionFooterHeight = 22;
		UITableViewCellSeparatorStyle separatorStyle = UITableViewCellSeparatorStyle.SingleLine;
		readonly List<Section> sections = new List<Section> ();
		readonly List<UIView> shownViews = new List<UIView> ();
		readonly Dictionary<int, UITableViewHeaderFooterView> titleHeaders = new Dictionary<int, UITableViewHeaderFooterView> ();
		readonly Dictionary<int, UITableViewHeaderFooterView> titleFooters = new Dictionary<int, UITableViewHeaderFooterView> ();

		public UITableView ()
		{
		}

		public UITableView (IntPtr handle) : base (handle)
		{
		}

		public UITableView (RectangleF frame, UITableViewStyle style) : base (frame)
		{
			this.style = style;
		}

		public UITableViewStyle Style {
			get { return style; }
			internal set { style = value; }
		}

		// Unset, a plain table is white and a grouped one has the group background, as in UIKit.
		public override UIColor BackgroundColor {
			get { return base.BackgroundColor ?? (style == UITableViewStyle.Grouped ? UIColor.GroupTableViewBackgroundColor : UIColor.White); }
			set { base.BackgroundColor = value; }
		}

		public UITableViewSource Source {
			get { return source; }
			set {
				source = value;
				SetNeedsLayout ();
			}
		}

		public float RowHeight {
			get { return rowHeight; }
			set { rowHeight = value; }
		}

		public float SectionHeaderHeight {
			get { return sectionHeaderHeight; }
			set { sectionHeaderHeight = value; }
		}

		public float SectionFooterHeight {
			get { return sectionFooterHeight; }
			set { sectionFooterHeight = value; }
		}

		public UITableViewCellSeparatorStyle SeparatorStyle {
			get { return separatorStyle; }
			set { separatorStyle = value; }
		}

		public UIView TableHeaderView {
			get { return tableHeaderView; }
			set {
				if (tableHeaderView != null && tableHeaderView.Superview == this)
					tableHeaderView.RemoveFromSuperview ();
				tableHeaderView = value;
				if (value != null)
					AddSubview (value);
			}
		}

		public UIView TableFooterView {
			get { return tableFooterView; }
			set {
				if (tableFooterView != null && tableFooterView.Superview == this)
					tableFooterView.RemoveFromSuperview ();
				tableFooterView = value;
				if (value != null)
					AddSubview (value);
			}
		}

		public void ReloadData ()
		{
			Reload ();
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			// Each layout pass reloads all data from the source, which UIKit does not; a source
			// that counts its calls sees many more of them here.
			Reload ();
		}

		// Table header, then each section's header, rows and footer, then the table footer, top to bottom.
		void Reload ()
		{
			var old = new List<UIView> (shownViews);
			shownViews.Clear ();
			sections.Clear ();
			var width = Bounds.Width;
			float y = 0;
			if (tableHeaderView != null) {
				tableHeaderView.Frame = new RectangleF (0, 0, width, tableHeaderView.Frame.Height);
				y = tableHeaderView.Frame.Height;
			}
			var count = source == null ? 0 : source.NumberOfSections (this);
			for (int s = 0; s < count; s++) {
				var section = new Section ();
				var start = y;
				var height = source.GetHeightForHeader (this, s);
				section.HeaderRect = new RectangleF (0, y, width, height);
				// Section headers stay at their place in the content here, while UIKit keeps a
				// plain table's header pinned at the top as its section scrolls.
				section.Header = Show (source.GetViewForHeader (this, s) ?? TitleView (titleHeaders, s, source.TitleForHeader (this, s)), section.HeaderRect);
				y += height;
				var rows = source.RowsInSection (this, s);
				section.Rows = new RectangleF [rows];
				for (int r = 0; r < rows; r++) {
					var path = NSIndexPath.FromItemSection (r, s);
					height = source.GetHeightForRow (this, path);
					section.Rows [r] = new RectangleF (0, y, width, height);
					Show (source.GetCell (this, path), section.Rows [r]);
					y += height;
				}
				height = source.GetHeightForFooter (this, s);
				section.FooterRect = new RectangleF (0, y, width, height);
				section.Footer = Show (source.GetViewForFooter (this, s) ?? TitleView (titleFooters, s, source.TitleForFooter (this, s)), section.FooterRect);
				y += height;
				section.Rect = new RectangleF (0, start, width, y - start);
				sections.Add (section);
			}
			if (tableFooterView != null) {
				tableFooterView.Frame = new RectangleF (0, y, width, tableFooterView.Frame.Height);
				y += tableFooterView.Frame.Height;
			}
			ContentSize = new SizeF (width, y);
			foreach (var view in old)
				if (!shownViews.Contains (view) && view.Superview == this)
					view.RemoveFromSuperview ();
		}

		// As in UIKit, the content size follows a change of the table header's or footer's height at once.
		internal override void SubviewResized (UIView view, SizeF oldSize)
		{
			if (view != tableHeaderView && view != tableFooterView)
				return;
			ContentSize = new SizeF (ContentSize.Width, ContentSize.Height + view.Frame.Height - oldSize.Height);
			SetNeedsLayout ();
		}

		UIView Show (UIView view, RectangleF frame)
		{
			if (view == null || frame.Height <= 0)
				return view;
			view.Frame = frame;
			if (view.Superview != this)
				InsertSubview (view, shownViews.Count);
			shownViews.Add (view);
			return view;
		}

		// A plain table's title headers and footers are light grey, a grouped table's clear.
		UITableViewHeaderFooterView TitleView (Dictionary<int, UITableViewHeaderFooterView> views, int section, string title)
		{
			if (title == null)
				return null;
			UITableViewHeaderFooterView view;
			if (!views.TryGetValue (section, out view)) {
				view = new UITableViewHeaderFooterView ();
				if (style == UITableViewStyle.Plain)
					view.BackgroundColor = UIToolbar.DefaultBarColor;
				views [section] = view;
			}
			view.TextLabel.Text = title;
			return view;
		}

		Section GetSection (int section)
		{
			if (sections.Count == 0)
				Reload ();
			if (section < 0 || section >= sections.Count)
				throw new ArgumentOutOfRangeException ("section");
			return sections [section];
		}

		public RectangleF RectForSection (int section)
		{
			return GetSection (section).Rect;
		}

		public RectangleF RectForRowAtIndexPath (NSIndexPath indexPath)
		{
			var rows = GetSection (indexPath.Section).Rows;
			return indexPath.Row < rows.Length ? rows [indexPath.Row] : RectangleF.Empty;
		}

		public UITableViewHeaderFooterView GetHeaderView (int section)
		{
			// A header is returned for any section, shown or not, whereas UIKit returns null for a
			// section that is off screen.
			return GetSection (section).Header as UITableViewHeaderFooterView;
		}

		public UITableViewHeaderFooterView GetFooterView (int section)
		{
			return GetSection (section).Footer as UITableViewHeaderFooterView;
		}
	}
}
