using System.Collections.Generic;
using System.Linq;
using MonoTouch.Design;

namespace Xamarin.Interface.ViewHierarchy
{
	public static class ModelTreeExtensions
	{
		/// <summary>
		/// Every model below this one, depth first in document order; the model itself is not included.
		/// </summary>
		public static IEnumerable<ModelObject> WalkChildren (this ModelObject model)
		{
			foreach (var child in model.Children) {
				if (child == null)
					continue;
				yield return child;
				foreach (var descendant in child.WalkChildren ())
					yield return descendant;
			}
		}

		/// <summary>
		/// Orders scenes or controllers so that each comes after those whose segues lead to it,
		/// directly or through the storyboard's other controllers; otherwise (and in a cycle) the
		/// input order is kept.
		/// </summary>
		public static IEnumerable<ModelObject> SortBySegue (this IEnumerable<ModelObject> models, Storyboard storyboard)
		{
			var remaining = models.ToList ();
			var sorted = new List<ModelObject> ();
			while (remaining.Count > 0) {
				var next = remaining.FirstOrDefault (m => !remaining.Any (other => other != m && LeadsTo (other, m, storyboard))) ?? remaining [0];
				remaining.Remove (next);
				sorted.Add (next);
			}
			return sorted;
		}

		static bool LeadsTo (ModelObject from, ModelObject to, Storyboard storyboard)
		{
			var source = ControllerOf (from);
			var destination = ControllerOf (to);
			if (source == null || destination == null || destination.Id == null)
				return false;

			var seen = new HashSet<string> ();
			var pending = new Queue<ProxiedViewController> ();
			pending.Enqueue (source);
			while (pending.Count > 0) {
				foreach (var segue in pending.Dequeue ().Segues) {
					if (segue.Destination == destination.Id)
						return true;
					if (segue.Destination == null || !seen.Add (segue.Destination))
						continue;
					var next = storyboard.FindById (segue.Destination) as ProxiedViewController;
					if (next != null)
						pending.Enqueue (next);
				}
			}
			return false;
		}

		static ProxiedViewController ControllerOf (ModelObject model)
		{
			var scene = model as Scene;
			return scene != null ? scene.ViewController : model as ProxiedViewController;
		}
	}
}
