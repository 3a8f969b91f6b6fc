using System;

namespace Xamarin.Designer
{
	/// <summary>
	/// An error attached to a model object and reported to the designer with it.
	/// </summary>
	public class ProxiedException : Exception
	{
		public ProxiedException (string message)
			: base (message)
		{
		}

		public ProxiedException (Exception inner)
			: base (inner.Message, inner)
		{
		}
	}
}
