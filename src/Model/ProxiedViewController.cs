using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// The model of a view controller: its view, items, layout guides and segues.
	/// </summary>
	public class ProxiedViewController : ProxiedUiKitObject
	{
		public ProxiedViewController ()
		{
			Segues = new List<Segue> ();
			ToolbarItems = new ToolbarItems ();
		}

		public ProxiedView View { get; set; }

		public ProxiedNavigationItem NavigationItem { get; set; }

		public ProxiedBarItem TabBarItem { get; set; }

		public ToolbarItems ToolbarItems { get; private set; }

		public LayoutGuides LayoutGuides { get; set; }

		public List<Segue> Segues { get; private set; }

		public RectangleF StatusBarFrame { get; set; }

		/// <summary>
		/// The simulated top bar, below the status bar, as wide as the controller; empty without one.
		/// </summary>
		public RectangleF TopBarFrame {
			get {
				var metrics = GetMetrics ();
				if (metrics.TopBar == null)
					return RectangleF.Empty;
				return new RectangleF (0, metrics.StatusBar != null ? 20 : 0, Frame.Width, metrics.TopBar.Height);
			}
		}

		/// <summary>
		/// The simulated bottom bar at the bottom of the controller; empty without one.
		/// </summary>
		public RectangleF BottomBarFrame {
			get {
				var metrics = GetMetrics ();
				if (metrics.BottomBar == null)
					return RectangleF.Empty;
				var height = metrics.BottomBar.Height;
				return new RectangleF (0, Frame.Height - height, Frame.Width, height);
			}
		}

		public override IEnumerable<ModelObject> Children {
			get { return Present (View, NavigationItem, TabBarItem).Concat (ToolbarItems); }
		}

		SimulatedMetricsContainer GetMetrics ()
		{
			var doc = Document;
			return doc == null ? SimulatedMetrics : doc.CalculateMetrics (this);
		}
	}
}
