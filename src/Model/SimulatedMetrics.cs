using System.Drawing;
using System.Xml.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// One simulated metric; its settings are read from its element (none for an implied one).
	/// </summary>
	public class SimulatedMetric
	{
		public XElement Element { get; set; }

		protected string Attribute (string name)
		{
			return Element == null ? null : (string)Element.Attribute (name);
		}
	}

	public class SimulatedStatusBarMetrics : SimulatedMetric
	{
	}

	/// <summary>
	/// A simulated bar; bars are translucent unless the document says translucent="NO".
	/// </summary>
	public class SimulatedBarMetrics : SimulatedMetric
	{
		public virtual float Height {
			get { return 44; }
		}

		public bool IsTranslucent {
			get { return IsTranslucentWithDefault (true); }
		}

		public bool IsTranslucentWithDefault (bool defaultValue)
		{
			var translucent = Attribute ("translucent");
			return translucent == null ? defaultValue : translucent == "YES";
		}
	}

	public class SimulatedNavigationBarMetrics : SimulatedBarMetrics
	{
		public override float Height {
			get { return Attribute ("prompted") == "YES" ? 74 : 44; }
		}
	}

	public class SimulatedToolbarMetrics : SimulatedBarMetrics
	{
	}

	public class SimulatedTabBarMetrics : SimulatedBarMetrics
	{
		public override float Height {
			get { return 49; }
		}
	}

	public class SimulatedOrientationMetrics : SimulatedMetric
	{
		public bool IsPortrait {
			get {
				var orientation = Attribute ("orientation");
				return orientation == null || orientation.StartsWith ("portrait");
			}
		}
	}

	/// <summary>
	/// The screen or container size an object is designed for.
	/// </summary>
	public class SimulatedDestinationMetrics : SimulatedMetric
	{
	}

	public class SimulatedScreenMetrics : SimulatedDestinationMetrics
	{
		public string Type {
			get { return Attribute ("type"); }
		}
	}

	public class SimulatedFreeformSizeMetrics : SimulatedDestinationMetrics
	{
		/// <summary>
		/// The size stated in the element, or empty when the object's own frame decides.
		/// </summary>
		public SizeF Size {
			get { return Element == null ? SizeF.Empty : Element.GetSize ("size") ?? SizeF.Empty; }
		}
	}

	public class SimulatedSplitViewDetailSizeMetrics : SimulatedDestinationMetrics
	{
	}

	public class SimulatedSplitViewMasterSizeMetrics : SimulatedDestinationMetrics
	{
	}

	public class SimulatedModalPageSheetMetrics : SimulatedDestinationMetrics
	{
	}

	public class SimulatedModalFormSheetMetrics : SimulatedDestinationMetrics
	{
	}
}
