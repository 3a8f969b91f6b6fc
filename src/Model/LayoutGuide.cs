namespace MonoTouch.Design
{
	/// <summary>
	/// A top or bottom layout guide; its native object is an IUILayoutSupport whose length is
	/// copied here when measured.
	/// </summary>
	public class LayoutGuide : ProxiedUiKitObject
	{
		public string Type {
			get { return Attribute ("type"); }
		}

		public float Length { get; set; }
	}
}
