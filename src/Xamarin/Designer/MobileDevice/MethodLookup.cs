using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Xamarin.Designer.MobileDevice
{
	public static class MethodLookup
	{
		/// <summary>
		/// Finds the overloads of the method called in <paramref name="call"/> (on its declaring
		/// type, public or not) whose parameters accept the given argument types. They come
		/// ordered from the least to the most derived parameter types.
		/// </summary>
		public static List<MethodInfo> GetMethods (this Type[] argumentTypes, Expression<Action> call, InvokeMode mode)
		{
			var body = call.Body as MethodCallExpression;
			if (body == null)
				throw new ArgumentException ("The expression must be a method call.", "call");

			var called = body.Method;
			var flags = BindingFlags.Public | BindingFlags.NonPublic | (called.IsStatic ? BindingFlags.Static : BindingFlags.Instance);
			return called.DeclaringType.GetMethods (flags)
				.Where (m => m.Name == called.Name && Accepts (m, argumentTypes))
				.OrderBy (m => m.GetParameters ().Sum (p => Depth (p.ParameterType)))
				.ToList ();
		}

		static bool Accepts (MethodInfo method, Type[] argumentTypes)
		{
			var parameters = method.GetParameters ();
			if (parameters.Length != argumentTypes.Length)
				return false;
			for (int i = 0; i < parameters.Length; i++) {
				if (!parameters [i].ParameterType.IsAssignableFrom (argumentTypes [i]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// How many base types the type has.
		/// </summary>
		internal static int Depth (Type type)
		{
			int depth = 0;
			for (var t = type.BaseType; t != null; t = t.BaseType)
				depth++;
			return depth;
		}
	}
}
