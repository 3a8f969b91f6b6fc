/*
 * Serves a table only from lists filled beforehand through the getters: counts come from Sections,
 * GetCell hands back the stored cell itself, and height and titles are looked up per cell or
 * section, with fallbacks when nothing was set.
 */
using System;
using System.Collections.Generic;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	/// <summary>
	/// Answers a designed table from the cells the document defines: one list of cells per
	/// section, the section titles, and the row heights the document sets.
	/// </summary>
	public class DesignTableViewSource : UITableViewSource
	{
		readonly List<Tuple<string, string>> sectionNames = new List<Tuple<string, string>> ();
		readonly List<List<UITableViewCell>> sections = new List<List<UITableViewCell>> ();
		/// <summary>
		/// Keyed by cell object, so each cell instance has its own height; a cell with no entry
		/// gets the table's RowHeight.
		/// </summary>
		readonly Dictionary<UITableViewCell, float> customRowHeight = new Dictionary<UITableViewCell, float> ();

		/// <summary>Header and footer title of each section.</summary>
		public List<Tuple<string, string>> SectionNames {
			get { return sectionNames; }
		}

		public List<List<UITableViewCell>> Sections {
			get { return sections; }
		}

		public IDictionary<UITableViewCell, float> CustomRowHeight {
			get { return customRowHeight; }
		}

		public override int NumberOfSections (UITableView tableView)
		{
			return sections.Count;
		}

		public override int RowsInSection (UITableView tableview, int section)
		{
			return sections [section].Count;
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			return sections [indexPath.Section] [indexPath.Row];
		}

		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			float height;
			// The lookup goes through GetCell, so a key counts only if it is the same cell object
			// held in Sections.
			if (customRowHeight.TryGetValue (GetCell (tableView, indexPath), out height))
				return height;
			return tableView.RowHeight;
		}

		public override string TitleForHeader (UITableView tableView, int section)
		{
			// SectionNames may be shorter than Sections: with three sections and two names,
			// section 2 gets a null title.
			return section < sectionNames.Count ? sectionNames [section].Item1 : null;
		}

		public override string TitleForFooter (UITableView tableView, int section)
		{
			return section < sectionNames.Count ? sectionNames [section].Item2 : null;
		}
	}
}
