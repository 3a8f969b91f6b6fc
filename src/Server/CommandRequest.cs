using System.Xml.Linq;
using Xamarin.Interface.Dynamic;

namespace MonoTouch.Design.Server
{
	/// <summary>
	/// A designer command. Documents: LoadFullXml renders the first; LoadOptimisedXml re-renders
	/// each (elements of the document loaded before); LoadBatchedXml renders the second in the
	/// context of the first. SizeClass names the size class the designer shows (Any when empty).
	/// </summary>
	public class CommandRequest
	{
		public string Command { get; set; }
		public string SessionId { get; set; }
		public XElement[] Documents { get; set; }
		public AssemblyResource[] Assemblies { get; set; }
		public ImageResource[] Resources { get; set; }
		public bool FreezeMisplacements { get; set; }
		public string[] ViewsToHide { get; set; }
		public string SizeClass { get; set; }
	}
}
