/*
 * Starts the built server as a child process on a free loopback port and talks to it in XML over
 * HTTP. WaitForServer polls until it answers, and Post checks for status 200 and deserializes each
 * CommandResponse. The single test covers an unknown command, two sessions with their Xcode data
 * pack, an unknown session id, and a malformed body. A request afterwards shows the server keeps
 * serving. Output from the child is collected so a startup failure can report it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using MonoTouch.Design.Server;
using Xunit;

namespace MonoTouch.Design.Tests
{
	// Starts the built program as the README's start command does and talks to it over HTTP.
	public class ServerTests
	{
		/// <summary>
		/// Built once and reused for every response; all answers are deserialized as
		/// CommandResponse.
		/// </summary>
		static readonly XmlSerializer responseSerializer = new XmlSerializer (typeof (CommandResponse));

		static int FreePort ()
		{
			// Port 0 lets the system pick a free port; the listener stops so the server can bind
			// it.
			var listener = new TcpListener (IPAddress.Loopback, 0);
			listener.Start ();
			var port = ((IPEndPoint) listener.LocalEndpoint).Port;
			listener.Stop ();
			return port;
		}

		static string Request (string command, string sessionId)
		{
			return string.Format ("<CommandRequest><Command>{0}</Command><SessionId>{1}</SessionId></CommandRequest>", command, sessionId);
		}

		static CommandResponse Post (HttpClient client, string body)
		{
			// Blocking on .Result turns a refused connection into an AggregateException, which
			// WaitForServer catches; a non-200 status fails the assertion instead.
			using (var response = client.PostAsync ("/", new StringContent (body, Encoding.UTF8, "text/xml")).Result) {
				Assert.Equal (HttpStatusCode.OK, response.StatusCode);
				using (var stream = response.Content.ReadAsStreamAsync ().Result)
					return (CommandResponse) responseSerializer.Deserialize (stream);
			}
		}

		static CommandResponse WaitForServer (HttpClient client, Process process, StringBuilder log)
		{
			var deadline = DateTime.Now.AddSeconds (60);
			while (true) {
				try {
					// Any command serves as a probe; an unknown one gets an error response without
					// needing a session.
					return Post (client, Request ("Frobnicate", "none"));
				} catch (AggregateException) {
					// Polls every 250 ms and gives up after 60 seconds or once the child has
					// exited, attaching its collected output.
					if (process.HasExited || DateTime.Now > deadline)
						throw new Exception (string.Format ("The server did not answer:\n{0}", log));
					Thread.Sleep (250);
				}
			}
		}

		[Fact]
		public void StartedServerAnswersSessionsAndErrors ()
		{
			var output = AppContext.BaseDirectory;
			Assert.True (File.Exists (Path.Combine (output, "MonoTouch.Design.runtimeconfig.json")));
			var port = FreePort ();
			// Uses the host that runs the tests when DOTNET_HOST_PATH is set, otherwise dotnet
			// from the path.
			var start = new ProcessStartInfo (Environment.GetEnvironmentVariable ("DOTNET_HOST_PATH") ?? "dotnet") {
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			start.ArgumentList.Add (Path.Combine (output, "MonoTouch.Design.dll"));
			start.Environment ["XCODE_APP_ROOT"] = Path.Combine (TestEnvironment.Root, "stubs", "Xcode.app");
			start.Environment ["MONOTOUCH_ASSEMBLY_ROOT"] = output;
			start.Environment ["DESIGN_SERVER_PORT"] = port.ToString ();
			// Keeps an inherited VIEW_AS out of the child's environment.
			start.Environment.Remove ("VIEW_AS");

			var log = new StringBuilder ();
			var process = Process.Start (start);
			// Output and error events arrive on separate threads, so both lock the shared log.
			process.OutputDataReceived += (s, e) => { lock (log) log.AppendLine (e.Data); };
			process.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine (e.Data); };
			process.BeginOutputReadLine ();
			process.BeginErrorReadLine ();
			try {
				using (var client = new HttpClient { BaseAddress = new Uri (string.Format ("http://127.0.0.1:{0}/", port)), Timeout = TimeSpan.FromSeconds (60) }) {
					var unknown = WaitForServer (client, process, log);
					Assert.Equal ("Unknown command 'Frobnicate'", unknown.Error);

					var first = Post (client, Request ("OpenSession", "first"));
					Assert.Null (first.Error);
					Assert.Equal ("first", first.Session.Id);
					Assert.Equal (new Version (7, 3), first.Session.XcodeVersion);
					Assert.Equal (new Version (9, 3), first.Session.IosVersion);
					// DesignerData-8.0 needs a newer Xcode than the stand-in's 7.3, so only DesignerData's files come.
					var data = Path.Combine (TestEnvironment.Root, "stubs", "Xcode.app", "Contents", "Resources", "DesignerData");
					var expected = Directory.GetFiles (data).OrderBy (f => f).ToArray ();
					// Both lists are sorted by file name so entries pair up by index.
					var pack = first.Session.DataPack.OrderBy (e => e.Filename).ToArray ();
					Assert.Equal (expected.Select (Path.GetFileName), pack.Select (e => e.Filename));
					for (int i = 0; i < expected.Length; i++)
						Assert.Equal (File.ReadAllBytes (expected [i]), pack [i].Content);
					Assert.NotEmpty (first.Session.FontLibrary.SystemFonts);
					Assert.NotEmpty (first.Session.DefaultPredefinedColors);

					var second = Post (client, Request ("OpenSession", "second"));
					Assert.Null (second.Error);
					Assert.Equal ("second", second.Session.Id);

					var load = Post (client, Request ("LoadFullXml", "nobody"));
					Assert.Equal ("Unknown session id 'nobody'", load.Error);

					// The body is cut off mid-element, so the server answers with an error
					// response rather than failing the request.
					var malformed = Post (client, "<CommandRequest><Command>OpenSess");
					Assert.StartsWith ("The request could not be read:", malformed.Error);

					var after = Post (client, Request ("LoadAssemblies", "first"));
					Assert.Null (after.Error);
				}
			} finally {
				// Kill(true) ends the whole process tree, and WaitForExit runs even when the child
				// already exited.
				if (!process.HasExited)
					process.Kill (true);
				process.WaitForExit ();
				process.Dispose ();
			}
		}
	}
}
