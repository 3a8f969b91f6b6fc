using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// A storyboard: its scenes, initial controller and global tint.
	/// </summary>
	public class Storyboard : IosDocument
	{
		public Storyboard ()
		{
			Scenes = new List<Scene> ();
		}

		public List<Scene> Scenes { get; private set; }

		/// <summary>
		/// The native tint colour (UIColor) of the document, or null.
		/// </summary>
		public object GlobalTintColor { get; set; }

		public ProxiedViewController InitialViewController {
			get { return Element == null ? null : FindById ((string)Element.Attribute ("initialViewController")) as ProxiedViewController; }
		}

		public override IEnumerable<ModelObject> Children {
			get { return Scenes; }
		}

		/// <summary>
		/// A scene replaces the scene with that id; a controller replaces the controller of the
		/// scene holding that id. A scene with a new id is added.
		/// </summary>
		public override void ReplaceToplevelById (string id, ModelObject model)
		{
			var scene = model as Scene;
			if (scene != null) {
				scene.Parent = this;
				var index = Scenes.FindIndex (s => s.Id == id);
				if (index < 0)
					Scenes.Add (scene);
				else
					Scenes [index] = scene;
				return;
			}
			var controller = model as ProxiedViewController;
			var owner = Scenes.FirstOrDefault (s => s.ViewController != null && s.ViewController.Id == id);
			if (controller != null && owner != null) {
				controller.Parent = owner;
				owner.ViewController = controller;
			}
		}
	}
}
