namespace MonoTouch.Design
{
	/// <summary>
	/// One segment of a segmented control, as its element describes it.
	/// </summary>
	public class Segment : ProxiedView
	{
		public string Title {
			get { return Element == null ? null : (string)Element.Attribute ("title"); }
		}

		public string Image {
			get { return Element == null ? null : (string)Element.Attribute ("image"); }
		}

		public override bool CanConstrain {
			get { return false; }
		}
	}
}
