namespace MonoTouch.Design
{
	/// <summary>
	/// A section of a static table; its cells are its subviews.
	/// </summary>
	public class ProxiedTableViewSection : ProxiedView
	{
		public string HeaderTitle {
			get { return Attribute ("headerTitle"); }
		}

		public string FooterTitle {
			get { return Attribute ("footerTitle"); }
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
