/*
 * Models a navigation controller and appends its navigation bar and toolbar to the inherited
 * children, so walks of the model tree reach both bars.
 */
using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Design
{
	public class ProxiedNavigationController : ProxiedViewController
	{
		public ProxiedNavigationBar NavigationBar { get; set; }

		public ProxiedToolbar Toolbar { get; set; }

		public bool NavigationBarHidden { get; set; }

		/// <summary>
		/// The toolbar shows only when the document says toolbarHidden="NO".
		/// </summary>
		public bool ToolbarHidden {
			// A missing attribute counts as hidden: null differs from "NO", so only the exact text
			// "NO" shows the toolbar.
			get { return Attribute ("toolbarHidden") != "NO"; }
		}

		public override IEnumerable<ModelObject> Children {
			get { return base.Children.Concat (Present (NavigationBar, Toolbar)); }
		}
	}
}
