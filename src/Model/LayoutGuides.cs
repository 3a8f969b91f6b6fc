/*
 * A list of layout guides that is also a model node: Children hands the same Items list to tree
 * walks, and enumerating the object yields the guides in list order.
 */
using System.Collections;
using System.Collections.Generic;

namespace MonoTouch.Design
{
	/// <summary>
	/// The layout guides of a controller (its layoutGuides element).
	/// </summary>
	public class LayoutGuides : ModelObject, IEnumerable<LayoutGuide>
	{
		public LayoutGuides ()
		{
			Items = new List<LayoutGuide> ();
		}

		public List<LayoutGuide> Items { get; private set; }

		public override IEnumerable<ModelObject> Children {
			get { return Items; }
		}

		public IEnumerator<LayoutGuide> GetEnumerator ()
		{
			return Items.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
	}
}
