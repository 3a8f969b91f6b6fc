/*
 * Runs designer command requests against per-session controllers and turns any thrown exception
 * into an error response, so callers always get a CommandResponse back. Requests are checked for a
 * known command and a session id. OpenSession creates a controller, and the other commands look
 * one up. The load commands set the size class first, then flatten the loaded model objects into
 * render results. Delegate shapes for method replacement and a flag enum of placeholder styles are
 * declared alongside.
 */
using MonoTouch.Design.Server;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Xamarin.Interface.Dynamic;
using Xamarin.Interface.ViewHierarchy;
using System.Security;
using System.Security.Policy;



namespace MonoTouch.Design.Server {
	public interface IRequestContext {
		CommandRequest Request { get; }
		void SendResponse (CommandResponse response);
	}

	/// <summary>
	/// Runs the designer's commands: keeps a SessionController per session id and maps each
	/// command to one call on it. Anything that goes wrong is answered as an error.
	/// </summary>
	public class MonoTouchDesignServer
	{
		/// <summary>
		/// Keyed by request session id; calling OpenSession again with an existing id replaces that
		/// controller.
		/// </summary>
		Dictionary<string, SessionController> sessions = new Dictionary<string, SessionController> ();

		public CommandResponse Execute (CommandRequest request)
		{
			try {
				return ExecuteCore (request);
			} catch (Exception e) {
				LoggingService.LogError (string.Format ("The command '{0}' failed:", request.Command), e);
				var message = e.Message;
				// Inner messages are appended with single spaces, so "A" wrapping "B" wrapping "C"
				// yields "A B C".
				for (var inner = e.InnerException; inner != null; inner = inner.InnerException)
					message += " " + inner.Message;
				return CommandResponse.FromError (message);
			}
		}

		CommandResponse ExecuteCore (CommandRequest request)
		{
			var known = new [] { "OpenSession", "LoadAssemblies", "PostResources", "LoadFullXml", "LoadOptimisedXml", "LoadBatchedXml" };
			// The command is checked before the session id, so an unknown command without an id
			// reports the unknown command.
			if (!known.Contains (request.Command))
				return CommandResponse.FromError (string.Format ("Unknown command '{0}'", request.Command));
			if (string.IsNullOrEmpty (request.SessionId))
				return CommandResponse.FromError ("The request names no session id");

			if (request.Command == "OpenSession") {
				var controller = new SessionController (request.SessionId);
				sessions [request.SessionId] = controller;
				return new CommandResponse { Session = controller.Session };
			}

			SessionController session;
			if (!sessions.TryGetValue (request.SessionId, out session))
				return CommandResponse.FromError (string.Format ("Unknown session id '{0}'", request.SessionId));

			// Only the three XML load commands reach past this switch, since the command set was
			// validated above.
			switch (request.Command) {
			case "LoadAssemblies":
				session.LoadAssemblies (request.Assemblies ?? new AssemblyResource [0]);
				return new CommandResponse ();
			case "PostResources":
				session.PostResources (request.Resources ?? new ImageResource [0]);
				return new CommandResponse ();
			}

			// The size class is applied before loading, so a bad key fails the request before any
			// document is read.
			SetSizeClass (session, request.SizeClass);
			object[] loaded;
			if (request.Command == "LoadFullXml")
				loaded = new [] { session.LoadFullXml (GetDocument (request, 0), request.FreezeMisplacements, request.ViewsToHide) };
			else if (request.Command == "LoadOptimisedXml")
				loaded = session.LoadOptimisedXml (request.Documents ?? new XElement [0], request.FreezeMisplacements, request.ViewsToHide);
			else
				loaded = new [] { session.LoadBatchedXml (GetDocument (request, 0), GetDocument (request, 1), request.ViewsToHide) };
			// OfType drops nulls and non-ModelObject results, and each remaining object may
			// contribute several render results.
			return new CommandResponse {
				Results = loaded.OfType<ModelObject> ().SelectMany (RenderResult.Collect).ToArray ()
			};
		}

		static XElement GetDocument (CommandRequest request, int index)
		{
			// Index 1 needs two documents, so LoadBatchedXml with one throws "LoadBatchedXml needs
			// 2 document(s)", which Execute returns as an error.
			if (request.Documents == null || request.Documents.Length <= index)
				throw new ArgumentException (string.Format ("{0} needs {1} document(s)", request.Command, index + 1));
			return request.Documents [index];
		}

		/// <summary>
		/// The session's document takes the size class the designer shows, named by its variation
		/// key ("heightClass=compact-widthClass=regular"); empty or "default" is Any.
		/// </summary>
		static void SetSizeClass (SessionController session, string key)
		{
			var sizeClass = SizeClass.Any;
			if (!string.IsNullOrEmpty (key) && !SizeClassExtensions.TryParseVariationKey (key, out sizeClass))
				throw new ArgumentException (string.Format ("Unknown size class '{0}'", key));
			session.SizeClass = sizeClass;
			// The storyboard's current size class is only updated when a root context and
			// storyboard already exist; the session value is always set.
			if (session.RootContext != null && session.RootContext.Storyboard != null)
				session.RootContext.Storyboard.CurrentSizeClass = sizeClass;
		}
	}
}



namespace MonoTouch.Design {
	/// <summary>
	/// Each IMP delegate takes a receiver and a selector pointer followed by its arguments.
	/// </summary>
	public delegate void IMP0 (IntPtr id, IntPtr sel);
	public delegate IntPtr IMP1 (IntPtr id, IntPtr sel, IntPtr arg1);
	public delegate void IMP3 (IntPtr id, IntPtr sel, IntPtr arg1, IntPtr arg2, IntPtr arg3);
	public delegate SizeF IMP0CGSize (IntPtr id, IntPtr sel);

	/// <summary>
	/// Each replacement matches an IMP shape with that IMP prepended, so the replacement can call
	/// through to the original.
	/// </summary>
	public delegate void ReplacementMethod0 (IMP0 original, IntPtr id, IntPtr sel);
	public delegate IntPtr ReplacementMethod1 (IMP1 original, IntPtr id, IntPtr sel, IntPtr arg1);
	public delegate void ReplacementMethod3 (IMP3 original, IntPtr id, IntPtr sel, IntPtr arg1, IntPtr arg2, IntPtr arg3);
	public delegate SizeF ReplacementMethod0CGSize (IMP0CGSize original, IntPtr id, IntPtr sel);

	/// <summary>
	/// Bits combine freely; for example, TableView is CenterSuperview plus Inset, 0x8 | 0x2 = 0xA.
	/// </summary>
	[Flags]
	public enum PlaceholderStyle {
		Default = 0,
		Error = 0x1,
		Inset = 0x2,
		CenterView = 0x4,
		CenterSuperview = 0x8,
		CenterViewController = 0x10,

		View = CenterView,
		TableView = CenterSuperview | Inset,
		ViewController = CenterViewController | Inset,
	}
}
