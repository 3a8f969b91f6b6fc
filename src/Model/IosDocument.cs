using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Xamarin.Interface.ViewHierarchy;

namespace MonoTouch.Design
{
	/// <summary>
	/// A storyboard or xib document. Its settings are read from its document element; the size
	/// class it is shown in is set by the load (Any by default).
	/// </summary>
	public class IosDocument : ModelObject
	{
		public new SizeClass CurrentSizeClass { get; set; }

		/// <summary>
		/// The device family the targetRuntime attribute names.
		/// </summary>
		public DeviceFamily TargetRuntime {
			get { return Element == null ? DeviceFamily.iPhone : ParseContext.ReadTargetRuntime (Element); }
		}

		public bool UseAutolayout {
			get { return Element != null && Element.AttributeOrDefault ("useAutolayout", false); }
		}

		public bool UseSizeClasses {
			get { return Element != null && Element.AttributeOrDefault ("useTraitCollections", false); }
		}

		/// <summary>
		/// The document's own simulated metrics (defaultSimulatedMetrics), or null.
		/// </summary>
		public SimulatedMetricsContainer DefaultSimulatedMetrics {
			get {
				var defaults = Element == null ? null : Element.ElementByKey ("defaultSimulatedMetrics");
				return defaults == null ? null : new SimulatedMetricsContainer (defaults);
			}
		}

		/// <summary>
		/// The object of the document with that id (a scene by its sceneID), or null.
		/// </summary>
		public ModelObject FindById (string id)
		{
			return id == null ? null : this.WalkChildren ().FirstOrDefault (m => m.Id == id);
		}

		/// <summary>
		/// Puts a freshly parsed top-level object (a scene of a storyboard, an object of a xib) in
		/// place of the one with that id, or adds it.
		/// </summary>
		public virtual void ReplaceToplevelById (string id, ModelObject model)
		{
		}

		/// <summary>
		/// The metrics an object is shown with: its own, then for a controller those implied by
		/// the containers that show it (a navigation controller gives a navigation bar at the top,
		/// a tab bar controller a tab bar at the bottom) and theirs, then the document's defaults.
		/// A controller whose status bar is still unstated gets the default one (not on a watch).
		/// </summary>
		public SimulatedMetricsContainer CalculateMetrics (ProxiedUiKitObject o)
		{
			var metrics = o.SimulatedMetrics;
			var controller = o as ProxiedViewController;
			if (controller != null)
				FillFromContainers (metrics, controller, new HashSet<ModelObject> ());
			metrics.FillFrom (DefaultSimulatedMetrics);
			if (controller != null && !metrics.StatusBarSet && TargetRuntime != DeviceFamily.WatchOS)
				metrics.StatusBar = new SimulatedStatusBarMetrics ();
			return metrics;
		}

		void FillFromContainers (SimulatedMetricsContainer metrics, ProxiedViewController controller, HashSet<ModelObject> seen)
		{
			if (!seen.Add (controller) || controller.Id == null)
				return;
			var sources = this.WalkChildren ().OfType<ProxiedViewController> ().ToArray ();
			foreach (var source in sources.Where (s => s.Element != null)) {
				// A segue starts at the controller or at one of its objects (a button, a bar button item).
				foreach (var segue in source.Element.Descendants ("segue").Select (e => new Segue { Element = e }).Where (s => s.Destination == controller.Id)) {
					// An implied bar is translucent as the container's own bar is.
					var implied = new SimulatedMetricsContainer ();
					if (segue.RichKind == "root" && source is ProxiedNavigationController) {
						var navigation = (ProxiedNavigationController)source;
						if (!navigation.NavigationBarHidden)
							implied.TopBar = new SimulatedNavigationBarMetrics { Element = BarElement (navigation.NavigationBar) };
					} else if (segue.RichKind == "tab" && source is ProxiedTabBarController) {
						implied.BottomBar = new SimulatedTabBarMetrics { Element = BarElement (((ProxiedTabBarController)source).TabBar) };
					} else if (segue.RichKind != "push" && segue.RichKind != "show") {
						continue;
					}
					metrics.FillFrom (source.SimulatedMetrics);
					metrics.FillFrom (implied);
					FillFromContainers (metrics, source, seen);
				}
			}
		}

		static XElement BarElement (ModelObject bar)
		{
			return bar == null ? null : bar.Element;
		}
	}
}
