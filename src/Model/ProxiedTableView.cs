/*
 * Models a table view whose header and footer views come after its subviews among its children.
 */
using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Design
{
	public class ProxiedTableView : ProxiedView
	{
		/// <summary>
		/// True unless the table shows static content (dataMode="static").
		/// </summary>
		public bool IsPrototype {
			// A table with no dataMode attribute also counts as prototype, because null differs
			// from "static".
			get { return Attribute ("dataMode") != "static"; }
		}

		public ProxiedView TableHeaderView { get; set; }

		public ProxiedView TableFooterView { get; set; }

		public override IEnumerable<ModelObject> Children {
			get { return base.Children.Concat (Present (TableHeaderView, TableFooterView)); }
		}
	}
}
