// Stand-in for the iOS UIKit binding: UITableViewSource, the data source and delegate a table asks; the base members give UIKit's defaults.
using System;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public abstract class UITableViewSource : NSObject
	{
		public UITableViewSource ()
		{
		}

		public UITableViewSource (IntPtr handle) : base (handle)
		{
		}

		public virtual int NumberOfSections (UITableView tableView)
		{
			return 1;
		}

		public abstract int RowsInSection (UITableView tableview, int section);

		public abstract UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath);

		public virtual float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			return tableView.RowHeight;
		}

		public virtual string TitleForHeader (UITableView tableView, int section)
		{
			return null;
		}

		public virtual string TitleForFooter (UITableView tableView, int section)
		{
			return null;
		}

		public virtual UIView GetViewForHeader (UITableView tableView, int section)
		{
			return null;
		}

		public virtual UIView GetViewForFooter (UITableView tableView, int section)
		{
			return null;
		}

		// A header is as high as its view, or the section header height when it has a title; a grouped
		// table always leaves room between sections.
		public virtual float GetHeightForHeader (UITableView tableView, int section)
		{
			var view = GetViewForHeader (tableView, section);
			if (view != null)
				return view.Frame.Height > 0 ? view.Frame.Height : tableView.SectionHeaderHeight;
			var title = TitleForHeader (tableView, section);
			if (tableView.Style == UITableViewStyle.Grouped)
				return title != null ? 55 : 35;
			return title != null ? tableView.SectionHeaderHeight : 0;
		}

		public virtual float GetHeightForFooter (UITableView tableView, int section)
		{
			var view = GetViewForFooter (tableView, section);
			if (view != null)
				return view.Frame.Height > 0 ? view.Frame.Height : tableView.SectionFooterHeight;
			var title = TitleForFooter (tableView, section);
			if (tableView.Style == UITableViewStyle.Grouped)
				return title != null ? 38 : 10;
			return title != null ? tableView.SectionFooterHeight : 0;
		}
	}
}
