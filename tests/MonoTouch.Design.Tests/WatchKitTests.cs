/*
 * Loads a WatchKit storyboard through a session and checks that each scene becomes a proxied
 * interface controller. The first scene is the main controller, the second a glance and the third
 * a notification. The main controller's six items must render and stack top to bottom. Its table
 * rows must wrap native cells.
 */
using System;
using System.Linq;
using MonoTouch.Design;
using MonoTouch.Design.Server;
using Xunit;

namespace MonoTouch.Design.Tests
{
	public class WatchKitTests
	{
		[Fact]
		public void WatchKitStoryboardRendersThroughTheItemPlists ()
		{
			TestEnvironment.Init ();
			var controller = new SessionController ("watch");
			var storyboard = (Storyboard) controller.LoadFullXml (TestEnvironment.Document ("Watch.storyboard"));

			var controllers = storyboard.Scenes.Select (s => s.ViewController).ToArray ();
			Assert.IsType<ProxiedWKInterfaceController> (controllers [0]);
			// Scene order is relied on: the second scene is the glance, the third the
			// notification.
			Assert.Equal (WKControllerType.Glance, ((ProxiedWKInterfaceController) controllers [1]).ControllerType);
			Assert.Equal (WKControllerType.Notification, ((ProxiedWKInterfaceController) controllers [2]).ControllerType);

			var main = (ProxiedWKInterfaceController) controllers [0];
			Assert.Null (main.Error);
			Assert.NotNull (main.RenderedImage);
			Assert.Equal (6, main.Subviews.Length);
			var previousBottom = 0f;
			foreach (var item in main.Subviews) {
				Assert.Null (item.Error);
				Assert.NotNull (item.ProxiedObject);
				Assert.True (item.Frame.Width > 0 && item.Frame.Height > 0, item.Id);
				// Each item starts at or below the previous item's bottom, with the first compared
				// against 0.
				Assert.True (item.Frame.Y >= previousBottom, item.Id);
				Assert.NotNull (item.RenderedImage);
				previousBottom = item.Frame.Bottom;
			}
			var table = main.Subviews.OfType<ProxiedWKInterfaceTable> ().Single ();
			foreach (ProxiedWKInterfaceTableRow row in table.Subviews) {
				// The row's proxied object is checked by its description prefix,
				// "<PUICTableViewCell:".
				Assert.StartsWith ("<PUICTableViewCell:", row.ProxiedObject.ToString ());
				Assert.True (row.Group.Frame.Height > 0 && row.Group.RenderedImage != null, row.Id);
			}
			// The glance and notification controllers need only render without error.
			Assert.All (controllers.Skip (1), c => Assert.True (c.Error == null && c.RenderedImage != null, c.Id));
		}
	}
}
