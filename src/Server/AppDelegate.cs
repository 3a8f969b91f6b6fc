using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.Design.Server
{
	/// <summary>
	/// Starts the server once the application has launched: the HTTP listener on the port in
	/// DESIGN_SERVER_PORT hands each request to one MonoTouchDesignServer.
	/// </summary>
	[Register ("AppDelegate")]
	public class AppDelegate : UIApplicationDelegate
	{
		CommandListener listener;

		public AppDelegate ()
		{
		}

		public AppDelegate (IntPtr handle) : base (handle)
		{
		}

		public override bool FinishedLaunching (UIApplication app, NSDictionary options)
		{
			// Runs the session's static constructor now, so that a missing Xcode stops the start.
			SessionController.Init ();

			var port = Environment.GetEnvironmentVariable ("DESIGN_SERVER_PORT");
			if (string.IsNullOrEmpty (port))
				throw new InvalidOperationException ("DESIGN_SERVER_PORT is not set");

			listener = new HttpCommandListener (port) {
				Server = new MonoTouchDesignServer ()
			};
			listener.Listen ();
			LoggingService.LogInfo ("The design server listens on http://localhost:{0}/", port);
			return true;
		}
	}
}
