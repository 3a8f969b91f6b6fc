using System.Drawing;
using MonoTouch.UIKit;

namespace MonoTouch.Design.Server
{
	public partial class Renderer
	{
		/// <summary>
		/// Sizes the model and the window for the metrics, then makes the window show it: a view
		/// controller inside the containers its metrics simulate (a tab bar controller for a
		/// simulated tab bar at the bottom, a navigation controller for a simulated navigation bar
		/// at the top, unless it is one itself), a view inside a RootPlaceholderViewController,
		/// which it then fills.
		/// </summary>
		static void Preprocess (ProxiedUiKitObject model, SimulatedMetricsContainer metrics, UIWindow window)
		{
			var viewSize = SetDesiredFrame (model, metrics, window);

			var controller = model.ProxiedObject as UIViewController;
			UITabBarController tabBarController = null;
			UINavigationController navigationController = null;
			if (controller != null) {
				// The bars are translucent as the metrics say (opaque by default under the legacy UI).
				var translucent = !NativeExtensions.ApplicationUsesLegacyUI;
				if (metrics.BottomBar is SimulatedTabBarMetrics && !(controller is UITabBarController)) {
					tabBarController = new UITabBarController ();
					tabBarController.TabBar.Translucent = metrics.BottomBar.IsTranslucentWithDefault (translucent);
				}
				if (metrics.TopBar is SimulatedNavigationBarMetrics && !(controller is UINavigationController)) {
					navigationController = new UINavigationController ();
					navigationController.NavigationBar.Translucent = metrics.TopBar.IsTranslucentWithDefault (translucent);
				}
			} else {
				var view = model.ProxiedObject as UIView;
				if (view == null)
					return;
				controller = new RootPlaceholderViewController ();
				controller.View.Frame = viewSize;
				view.RemoveFromSuperview ();
				controller.View.AddSubview (view);
			}

			EmbedViewController (model, viewSize, controller, tabBarController, navigationController, window);
		}
	}
}
