using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// A model object that stands for a native UIKit object (ProxiedObject).
	/// </summary>
	public class ProxiedUiKitObject : VisualObject
	{
		public ProxiedUiKitObject ()
		{
			Outlets = new List<Outlet> ();
		}

		/// <summary>
		/// The native object built for this model; null in a model-only parse.
		/// </summary>
		public object ProxiedObject { get; set; }

		public List<Outlet> Outlets { get; private set; }

		public string CustomClass {
			get { return Attribute ("customClass"); }
		}

		/// <summary>
		/// The name shown on placeholders: the custom class, else the native type, else the
		/// element name.
		/// </summary>
		public string DisplayClassName {
			get {
				if (!string.IsNullOrEmpty (CustomClass))
					return CustomClass;
				if (ProxiedObject != null && !(ProxiedObject is IPlaceholder))
					return ProxiedObject.GetType ().Name;
				return Element == null ? GetType ().Name : Element.Name.LocalName;
			}
		}

		public IosDocument Storyboard {
			get { return Document; }
		}

		public DeviceFamily TargetRuntime {
			get {
				var doc = Document;
				return doc == null ? DeviceFamily.iPhone : doc.TargetRuntime;
			}
		}

		public bool IsWatchKitStoryboard {
			get { return TargetRuntime == DeviceFamily.WatchOS; }
		}

		public bool IsTVStoryboard {
			get { return TargetRuntime == DeviceFamily.AppleTV; }
		}

		/// <summary>
		/// The simulated metrics this object declares itself (children keyed simulated…Metrics).
		/// </summary>
		public SimulatedMetricsContainer SimulatedMetrics {
			get { return new SimulatedMetricsContainer (Element); }
		}

		public bool HasSimulatedMetrics {
			get { return Element != null && Element.Elements ().Any (e => SimulatedMetricsContainer.IsMetricsKey ((string)e.Attribute ("key"))); }
		}

		/// <summary>
		/// Runs the action with the element's attribute of that name, when there is one.
		/// </summary>
		public void IfHasProperty (string name, Action<XAttribute> action)
		{
			var attribute = Element == null ? null : Element.Attribute (name);
			if (attribute != null)
				action (attribute);
		}

		/// <summary>
		/// Runs the action with the element's child keyed with that name, when there is one.
		/// </summary>
		public void IfHasProperty (string name, Action<XElement> action)
		{
			var child = Element == null ? null : Element.ElementByKey (name);
			if (child != null)
				action (child);
		}
	}
}
