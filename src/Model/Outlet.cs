namespace MonoTouch.Design
{
	/// <summary>
	/// An outlet connection: the property of its owner and the id of the object it points to.
	/// </summary>
	public class Outlet : ModelObject
	{
		public string Property {
			get { return Attribute ("property"); }
		}

		public string Destination {
			get { return Attribute ("destination"); }
		}
	}
}
