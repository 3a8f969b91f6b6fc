using System;

namespace MonoTouch.Design
{
	/// <summary>
	/// A user class from a loaded assembly, known to documents by its Objective-C name.
	/// </summary>
	public class CustomClassInfo
	{
		public CustomClassInfo (Type type, string objCTypeName, Exception staticCtorException)
		{
			Type = type;
			ObjCTypeName = objCTypeName;
			StaticCtorException = staticCtorException;
		}

		public Type Type { get; private set; }

		public string ObjCTypeName { get; private set; }

		/// <summary>
		/// What the type's static constructor threw when the class was registered, or null.
		/// </summary>
		public Exception StaticCtorException { get; private set; }
	}
}
