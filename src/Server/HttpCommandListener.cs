/*
 * Serves commands over HTTP on the given port. Listen starts the listener and asks for the first
 * request. Each callback asks for the next request, then wraps the current one in an HttpContext
 * and passes it to HandleRequestOnMainThread. The context reads the request body when it is built
 * and later writes the reply as an octet-stream.
 */
using System;
using System.IO;
using System.Net;

namespace MonoTouch.Design.Server
{
	public class HttpCommandListener : CommandListener
	{
		HttpListener listener;

		public HttpCommandListener (string port)
		{
			listener = new HttpListener ();
			listener.Prefixes.Add ("http://*:" + port + "/");
		}

		public override void Listen ()
		{
			listener.Start ();
			listener.BeginGetContext (HandleRequest, null);
		}

		void HandleRequest (IAsyncResult iar)
		{
			var ctx = listener.EndGetContext (iar);
			// Asking for the next request before handling this one keeps the listener accepting
			// requests while this one is processed; without it only one request would ever be
			// served.
			listener.BeginGetContext (HandleRequest, null);

			HandleRequestOnMainThread (new HttpContext (ctx));
		}

		class HttpContext : RequestContext
		{
			private HttpListenerContext ctx;

			public HttpContext (HttpListenerContext ctx)
			{
				this.ctx = ctx;
				DeserializeRequest (new RobustifiedStream (ctx.Request.InputStream));
			}
			
			public override void SendResponse(CommandResponse response)
			{
				using (var ms = new MemoryStream()) {
					SerializeResponse (ms, response);
					ctx.Response.ContentType = "application/octet-stream";
					// The reply is serialized into memory first so that its exact length can be
					// set before any body bytes are written.
					ctx.Response.ContentLength64 = ms.Length;
					using (var outStream = new RobustifiedStream (ctx.Response.OutputStream)) {
						outStream.Write (ms.ToArray (), 0, (int)ms.Length);
					}
				}
			}
		}
		
	}
}
