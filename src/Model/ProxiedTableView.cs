namespace MonoTouch.Design
{
	public class ProxiedTableView : ProxiedView
	{
		/// <summary>
		/// True unless the table shows static content (dataMode="static").
		/// </summary>
		public bool IsPrototype {
			get { return Element == null || (string)Element.Attribute ("dataMode") != "static"; }
		}

		public ProxiedView TableHeaderView { get; set; }

		public ProxiedView TableFooterView { get; set; }
	}
}
