using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// A watch interface item. It has no native object until the watch hierarchy is built, and
	/// keeps its attributes in its element.
	/// </summary>
	public class ProxiedWKInterfaceView : ProxiedView
	{
		public IEnumerable<ProxiedView> InstalledSubviews {
			get { return Subviews.Where (s => s.Installed); }
		}
	}
}
