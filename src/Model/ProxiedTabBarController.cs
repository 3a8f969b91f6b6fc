/*
 * Models tab bar and page view controllers; the tab bar controller adds its tab bar to the
 * inherited children.
 */
using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Design
{
	public class ProxiedTabBarController : ProxiedViewController
	{
		public ProxiedView TabBar { get; set; }

		public override IEnumerable<ModelObject> Children {
			get { return base.Children.Concat (Present (TabBar)); }
		}
	}

	public class ProxiedPageViewController : ProxiedViewController
	{
	}
}
