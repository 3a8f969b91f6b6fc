using System;
using System.IO;
using System.Xml.Serialization;

namespace MonoTouch.Design.Server
{
	/// <summary>
	/// One request and the way back to its client. Requests and responses are XmlSerializer
	/// documents of CommandRequest and CommandResponse.
	/// </summary>
	public abstract class RequestContext : IRequestContext
	{
		static readonly XmlSerializer requestSerializer = new XmlSerializer (typeof (CommandRequest));
		static readonly XmlSerializer responseSerializer = new XmlSerializer (typeof (CommandResponse));

		public CommandRequest Request { get; private set; }

		/// <summary>
		/// Why the body could not be read as a request, or null; such a request is answered with
		/// this error.
		/// </summary>
		public string RequestError { get; private set; }

		protected void DeserializeRequest (Stream stream)
		{
			try {
				Request = (CommandRequest) requestSerializer.Deserialize (stream);
			} catch (Exception e) {
				RequestError = string.Format ("The request could not be read: {0}", e.Message);
				if (e.InnerException != null)
					RequestError += " " + e.InnerException.Message;
				LoggingService.LogError (RequestError);
			}
		}

		protected static void SerializeResponse (Stream stream, CommandResponse response)
		{
			responseSerializer.Serialize (stream, response);
		}

		public abstract void SendResponse (CommandResponse response);
	}
}
