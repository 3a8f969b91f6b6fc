namespace MonoTouch.Design
{
	public class ProxiedTableViewCell : ProxiedView
	{
		/// <summary>
		/// The cell's own row height, or -1 for the table's default.
		/// </summary>
		public float RowHeight {
			get {
				var height = Attribute ("rowHeight");
				return height == null ? -1 : height.ToDesignerFloat ();
			}
		}

		public override bool CanConstrain {
			get { return false; }
		}
	}
}
