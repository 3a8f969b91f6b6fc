namespace MonoTouch.Design
{
	public class ProxiedWKInterfaceGroup : ProxiedWKInterfaceView
	{
	}

	public class ProxiedWKInterfaceTable : ProxiedWKInterfaceView
	{
	}

	/// <summary>
	/// A table row; its content is its root group.
	/// </summary>
	public class ProxiedWKInterfaceTableRow : ProxiedWKInterfaceView
	{
		public ProxiedWKInterfaceGroup Group { get; set; }
	}

	/// <summary>
	/// A button; a group button shows its content group.
	/// </summary>
	public class ProxiedWKInterfaceButton : ProxiedWKInterfaceView
	{
		public ProxiedWKInterfaceGroup Group { get; set; }
	}

	public class ProxiedWKInterfaceImage : ProxiedWKInterfaceView
	{
	}

	public class ProxiedWKInterfacePicker : ProxiedWKInterfaceView
	{
	}

	public class ProxiedWKInterfaceActivityRing : ProxiedWKInterfaceView
	{
	}

	public class ProxiedWKInterfaceDate : ProxiedWKInterfaceView
	{
	}

	public class ProxiedWKInterfaceTimer : ProxiedWKInterfaceView
	{
	}

	public class ProxiedWKInterfaceLabel : ProxiedWKInterfaceView
	{
	}

	public class ProxiedWKInterfaceSeparator : ProxiedWKInterfaceView
	{
	}

	public class ProxiedWKInterfaceSlider : ProxiedWKInterfaceView
	{
	}

	public class ProxiedWKInterfaceSwitch : ProxiedWKInterfaceView
	{
	}
}
