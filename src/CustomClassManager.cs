using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MonoTouch.Foundation;

namespace MonoTouch.Design
{
	/// <summary>
	/// The custom classes of the assemblies a session loaded, by Objective-C name.
	/// </summary>
	public class CustomClassManager
	{
		readonly Dictionary<string, CustomClassInfo> classes = new Dictionary<string, CustomClassInfo> ();

		/// <summary>
		/// Registers an NSObject subclass under its [Register] name (its type name without one)
		/// and runs its static constructor, keeping what it throws. Other types give null.
		/// </summary>
		public CustomClassInfo Add (Type type)
		{
			if (!typeof (NSObject).IsAssignableFrom (type) || type.ContainsGenericParameters)
				return null;

			var register = type.GetCustomAttribute<RegisterAttribute> (false);
			var name = register != null && !string.IsNullOrEmpty (register.Name) ? register.Name : type.Name;

			Exception staticCtorException = null;
			try {
				RuntimeHelpers.RunClassConstructor (type.TypeHandle);
			} catch (Exception ex) {
				staticCtorException = ex;
			}

			var info = new CustomClassInfo (type, name, staticCtorException);
			classes [name] = info;
			return info;
		}

		public Type ToType (string objCTypeName)
		{
			var info = TryGetCustomClassInfo (objCTypeName);
			return info == null ? null : info.Type;
		}

		public CustomClassInfo TryGetCustomClassInfo (string objCTypeName)
		{
			CustomClassInfo info;
			if (objCTypeName == null || !classes.TryGetValue (objCTypeName, out info))
				return null;
			return info;
		}
	}
}
