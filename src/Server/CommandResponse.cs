using Xamarin.Interface.Model;
using Xamarin.Interface.ViewHierarchy;

namespace MonoTouch.Design.Server
{
	/// <summary>
	/// The answer to a command: an error message, or the session (OpenSession) or the render
	/// results of the loaded objects (the load commands).
	/// </summary>
	public class CommandResponse
	{
		public string Error { get; set; }
		public DesignSession Session { get; set; }
		public RenderResult[] Results { get; set; }

		public static CommandResponse FromError (string message)
		{
			return new CommandResponse { Error = message };
		}
	}
}
