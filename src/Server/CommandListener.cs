using System;

namespace MonoTouch.Design.Server
{
	/// <summary>
	/// Receives requests and runs each on the main thread through the server, which UIKit needs;
	/// whatever goes wrong is answered as an error.
	/// </summary>
	public abstract class CommandListener
	{
		public MonoTouchDesignServer Server { get; set; }

		public abstract void Listen ();

		protected void HandleRequestOnMainThread (RequestContext context)
		{
			CommandResponse response;
			try {
				if (context.RequestError != null) {
					response = CommandResponse.FromError (context.RequestError);
				} else {
					response = null;
					NativeExtensions.SafeInvokeOnMainThread (() => {
						response = Server.Execute (context.Request);
					});
				}
			} catch (Exception e) {
				LoggingService.LogError ("The request failed: ", e);
				response = CommandResponse.FromError (e.Message);
			}

			try {
				context.SendResponse (response);
			} catch (Exception e) {
				// A response that cannot be serialized is replaced by its error.
				LoggingService.LogError ("The response could not be sent: ", e);
				try {
					context.SendResponse (CommandResponse.FromError (e.Message));
				} catch (Exception again) {
					LoggingService.LogError ("The error response could not be sent either: ", again);
				}
			}
		}
	}
}
