using System.Collections.Generic;

namespace MonoTouch.Design
{
	/// <summary>
	/// A storyboard scene: one controller and its canvas frame.
	/// </summary>
	public class Scene : VisualObject
	{
		public ProxiedViewController ViewController { get; set; }

		public override IEnumerable<ModelObject> Children {
			get {
				if (ViewController != null)
					yield return ViewController;
			}
		}
	}
}
