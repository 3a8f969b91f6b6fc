using System;

namespace MonoTouch.Design
{
	/// <summary>
	/// Writes log lines to standard error, prefixed with their level. A message with no arguments
	/// is written verbatim.
	/// </summary>
	public static class LoggingService
	{
		public static void LogInfo (string format, params object[] args)
		{
			Write ("INFO", format, args);
		}

		public static void LogWarning (string format, params object[] args)
		{
			Write ("WARNING", format, args);
		}

		public static void LogError (string format, params object[] args)
		{
			Write ("ERROR", format, args);
		}

		public static void LogError (string message, Exception ex)
		{
			Write ("ERROR", "{0} {1}", new object[] { message, ex });
		}

		static void Write (string level, string format, object[] args)
		{
			var message = args == null || args.Length == 0 ? format : string.Format (format, args);
			Console.Error.WriteLine ("[{0}] {1}", level, message);
		}
	}
}
