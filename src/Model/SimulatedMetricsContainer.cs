using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// The simulated status bar, top and bottom bars, orientation and destination of an object or
	/// of a document's defaults. Each may be unstated (inferred), stated as none (a nil element) or
	/// stated; filling only takes what is still unstated.
	/// </summary>
	public class SimulatedMetricsContainer
	{
		static readonly Dictionary<string, Func<SimulatedMetric>> kinds = new Dictionary<string, Func<SimulatedMetric>> {
			{ "simulatedStatusBarMetrics", () => new SimulatedStatusBarMetrics () },
			{ "simulatedNavigationBarMetrics", () => new SimulatedNavigationBarMetrics () },
			{ "simulatedToolbarMetrics", () => new SimulatedToolbarMetrics () },
			{ "simulatedTabBarMetrics", () => new SimulatedTabBarMetrics () },
			{ "simulatedOrientationMetrics", () => new SimulatedOrientationMetrics () },
			{ "simulatedScreenMetrics", () => new SimulatedScreenMetrics () },
			{ "freeformSimulatedSizeMetrics", () => new SimulatedFreeformSizeMetrics () },
			{ "splitViewDetailSimulatedSizeMetrics", () => new SimulatedSplitViewDetailSizeMetrics () },
			{ "splitViewMasterSimulatedSizeMetrics", () => new SimulatedSplitViewMasterSizeMetrics () },
			{ "modalPageSheetSimulatedSizeMetrics", () => new SimulatedModalPageSheetMetrics () },
			{ "modalFormSheetSimulatedSizeMetrics", () => new SimulatedModalFormSheetMetrics () },
		};

		SimulatedStatusBarMetrics statusBar;
		SimulatedBarMetrics topBar, bottomBar;
		SimulatedOrientationMetrics orientation;
		SimulatedDestinationMetrics destination;
		bool statusBarSet, topBarSet, bottomBarSet, orientationSet, destinationSet;

		public SimulatedMetricsContainer ()
		{
		}

		/// <summary>
		/// Reads the metrics among the element's children: keyed simulatedStatusBarMetrics,
		/// simulatedTopBarMetrics… on an object, statusBar, orientation, destination… in a
		/// document's defaults.
		/// </summary>
		public SimulatedMetricsContainer (XElement owner)
		{
			if (owner == null)
				return;
			foreach (var child in owner.Elements ()) {
				var key = (string)child.Attribute ("key");
				if (key == null)
					continue;
				if (IsMetricsKey (key))
					key = key.Substring (9, key.Length - 16);
				key = key.ToLowerInvariant ();

				SimulatedMetric metric = null;
				Func<SimulatedMetric> create;
				if (kinds.TryGetValue (child.Name.LocalName, out create)) {
					metric = create ();
					metric.Element = child;
				} else if (child.Name.LocalName != "nil") {
					continue;
				}

				switch (key) {
				case "statusbar": StatusBar = metric as SimulatedStatusBarMetrics; break;
				case "topbar": TopBar = metric as SimulatedBarMetrics; break;
				case "bottombar": BottomBar = metric as SimulatedBarMetrics; break;
				case "orientation": Orientation = metric as SimulatedOrientationMetrics; break;
				case "destination": Destination = metric as SimulatedDestinationMetrics; break;
				}
			}
		}

		public SimulatedStatusBarMetrics StatusBar {
			get { return statusBar; }
			set { statusBar = value; statusBarSet = true; }
		}

		public SimulatedBarMetrics TopBar {
			get { return topBar; }
			set { topBar = value; topBarSet = true; }
		}

		public SimulatedBarMetrics BottomBar {
			get { return bottomBar; }
			set { bottomBar = value; bottomBarSet = true; }
		}

		public SimulatedOrientationMetrics Orientation {
			get { return orientation; }
			set { orientation = value; orientationSet = true; }
		}

		public SimulatedDestinationMetrics Destination {
			get { return destination; }
			set { destination = value; destinationSet = true; }
		}

		/// <summary>
		/// Whether a top bar (or none) is stated rather than inferred.
		/// </summary>
		public bool TopBarSet {
			get { return topBarSet; }
		}

		internal bool StatusBarSet {
			get { return statusBarSet; }
		}

		/// <summary>
		/// Takes from the other container each metric this one leaves unstated.
		/// </summary>
		internal void FillFrom (SimulatedMetricsContainer other)
		{
			if (other == null)
				return;
			if (!statusBarSet && other.statusBarSet)
				StatusBar = other.statusBar;
			if (!topBarSet && other.topBarSet)
				TopBar = other.topBar;
			if (!bottomBarSet && other.bottomBarSet)
				BottomBar = other.bottomBar;
			if (!orientationSet && other.orientationSet)
				Orientation = other.orientation;
			if (!destinationSet && other.destinationSet)
				Destination = other.destination;
		}

		/// <summary>
		/// True for the keys of an object's simulated metrics ("simulated…Metrics").
		/// </summary>
		internal static bool IsMetricsKey (string key)
		{
			return key != null && key.Length > 16 && key.StartsWith ("simulated", StringComparison.Ordinal) && key.EndsWith ("Metrics", StringComparison.Ordinal);
		}
	}
}
