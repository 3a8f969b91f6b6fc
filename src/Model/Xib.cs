using System.Collections.Generic;

namespace MonoTouch.Design
{
	/// <summary>
	/// A xib: its top-level objects.
	/// </summary>
	public class Xib : IosDocument
	{
		public Xib ()
		{
			Objects = new List<ModelObject> ();
		}

		public List<ModelObject> Objects { get; private set; }

		public override IEnumerable<ModelObject> Children {
			get { return Objects; }
		}

		/// <summary>
		/// The object with that id is replaced; an object with a new id is added.
		/// </summary>
		public override void ReplaceToplevelById (string id, ModelObject model)
		{
			model.Parent = this;
			var index = Objects.FindIndex (o => o.Id == id);
			if (index < 0)
				Objects.Add (model);
			else
				Objects [index] = model;
		}
	}
}
