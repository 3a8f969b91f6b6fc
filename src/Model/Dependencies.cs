/*
 * Plain settable holders for a document's dependencies: deployment, development and plugin each
 * keep an identifier and a version, and deployment also keeps a default version.
 */
namespace MonoTouch.Design
{
	/// <summary>
	/// A document's dependencies element.
	/// </summary>
	public class Dependencies
	{
		public Deployment Deployment { get; set; }
		public Development Development { get; set; }
		public Plugin Plugin { get; set; }
	}

	public class Deployment
	{
		public string Identifier { get; set; }
		public string Version { get; set; }
		public string DefaultVersion { get; set; }
	}

	public class Development
	{
		public string Identifier { get; set; }
		public string Version { get; set; }
	}

	public class Plugin
	{
		public string Identifier { get; set; }
		public string Version { get; set; }
	}
}
