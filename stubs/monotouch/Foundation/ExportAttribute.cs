// Stand-in for the iOS binding's Foundation.ExportAttribute: marks a member as an Objective-C method with its selector.
using System;

namespace MonoTouch.Foundation
{
	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor, Inherited = true)]
	public class ExportAttribute : Attribute
	{
		string selector;

		public ExportAttribute ()
		{
		}

		public ExportAttribute (string selector)
		{
			this.selector = selector;
		}

		public string Selector {
			get { return selector; }
		}
	}
}
