using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Design
{
	public class ProxiedTabBarController : ProxiedViewController
	{
		public ProxiedView TabBar { get; set; }

		public override IEnumerable<ModelObject> Children {
			get { return TabBar == null ? base.Children : base.Children.Concat (new [] { TabBar }); }
		}
	}

	public class ProxiedPageViewController : ProxiedViewController
	{
	}
}
