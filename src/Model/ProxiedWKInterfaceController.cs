using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// A watch interface controller; its items are its subviews, built natively from the plist
	/// the watch parser generates.
	/// </summary>
	public class ProxiedWKInterfaceController : ProxiedViewController
	{
		ProxiedView[] subviews = new ProxiedView [0];

		public virtual WKControllerType ControllerType {
			get { return WKControllerType.None; }
		}

		public ProxiedView[] Subviews {
			get { return subviews; }
			set { subviews = value ?? new ProxiedView [0]; }
		}

		public IEnumerable<ProxiedView> InstalledSubviews {
			get { return Subviews.Where (s => s.Installed); }
		}

		/// <summary>
		/// The native scroll view (UIScrollView) holding the interface.
		/// </summary>
		public object NativeScrollView { get; set; }

		public override IEnumerable<ModelObject> Children {
			get { return base.Children.Concat (Subviews); }
		}
	}

	public class ProxiedWKGlanceController : ProxiedWKInterfaceController
	{
		public override WKControllerType ControllerType {
			get { return WKControllerType.Glance; }
		}
	}

	public class ProxiedWKUserNotificationInterfaceController : ProxiedWKInterfaceController
	{
		public override WKControllerType ControllerType {
			get { return WKControllerType.Notification; }
		}
	}
}
