using System.Linq;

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
		// The group is the only subview, so that frames, preflight and rendering reach it.
		public ProxiedWKInterfaceGroup Group {
			get { return Subviews.OfType<ProxiedWKInterfaceGroup> ().FirstOrDefault (); }
			set { SetSubviews (value == null ? new ProxiedView [0] : new ProxiedView [] { value }); }
		}
	}

	/// <summary>
	/// A button; a group button shows its content group.
	/// </summary>
	public class ProxiedWKInterfaceButton : ProxiedWKInterfaceView
	{
		// The group is the only subview, so that frames, preflight and rendering reach it.
		public ProxiedWKInterfaceGroup Group {
			get { return Subviews.OfType<ProxiedWKInterfaceGroup> ().FirstOrDefault (); }
			set { SetSubviews (value == null ? new ProxiedView [0] : new ProxiedView [] { value }); }
		}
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
