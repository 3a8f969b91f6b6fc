/*
 * Models a navigation item with left and right bar button item lists and an optional title view,
 * all reported as children.
 */
using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Design
{
	public class ProxiedNavigationItem : ProxiedView
	{
		/// <summary>
		/// The lists are made here and have private setters, so they are never null and callers add
		/// items to them directly.
		/// </summary>
		public ProxiedNavigationItem ()
		{
			LeftBarButtonItems = new List<ProxiedBarButtonItem> ();
			RightBarButtonItems = new List<ProxiedBarButtonItem> ();
		}

		public List<ProxiedBarButtonItem> LeftBarButtonItems { get; private set; }

		public List<ProxiedBarButtonItem> RightBarButtonItems { get; private set; }

		public ProxiedView TitleView { get; set; }

		public override IEnumerable<ModelObject> Children {
			// Distinct drops an object reached twice, such as an item that is also a subview, so
			// walks visit it once.
			get { return base.Children.Concat (LeftBarButtonItems).Concat (RightBarButtonItems).Concat (Present (TitleView)).Distinct (); }
		}

		public override bool CanConstrain {
			get { return false; }
		}
	}
}
