namespace MonoTouch.Design
{
	/// <summary>
	/// One segment of a segmented control, as its element describes it.
	/// </summary>
	public class Segment : ProxiedView
	{
		public string Title {
			get { return Attribute ("title"); }
		}

		public string Image {
			get { return Attribute ("image"); }
		}

		public override bool CanConstrain {
			get { return false; }
		}
	}
}
