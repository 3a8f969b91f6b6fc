namespace MonoTouch.Design
{
	public class ProxiedBarButtonItem : ProxiedBarItem
	{
		/// <summary>
		/// The declared width of a fixed space item, if any.
		/// </summary>
		public float? Width {
			get {
				var width = Attribute ("width");
				return width == null ? (float?)null : width.ToDesignerFloat ();
			}
		}
	}
}
