// Stand-in for the iOS binding's Foundation.RegisterAttribute: names the Objective-C class of a managed type.
using System;

namespace MonoTouch.Foundation
{
	[AttributeUsage (AttributeTargets.All, Inherited = true)]
	public class RegisterAttribute : Attribute
	{
		string name;

		public RegisterAttribute (string name)
		{
			this.name = name;
		}

		public string Name {
			get { return name; }
		}
	}
}
