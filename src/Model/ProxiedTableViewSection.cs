namespace MonoTouch.Design
{
	/// <summary>
	/// A section of a static table; its cells are its subviews.
	/// </summary>
	public class ProxiedTableViewSection : ProxiedView
	{
		string headerTitle, footerTitle;

		public string HeaderTitle {
			get { return headerTitle ?? (Element == null ? null : (string)Element.Attribute ("headerTitle")); }
			set { headerTitle = value; }
		}

		public string FooterTitle {
			get { return footerTitle ?? (Element == null ? null : (string)Element.Attribute ("footerTitle")); }
			set { footerTitle = value; }
		}

		/// <summary>
		/// The native header and footer views the table made for the section.
		/// </summary>
		public object ProxiedHeaderView { get; set; }
		public object ProxiedFooterView { get; set; }

		public override bool CanConstrain {
			get { return false; }
		}
	}
}
