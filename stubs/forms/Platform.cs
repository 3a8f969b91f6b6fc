// Stand-in for the Xamarin.Forms iOS Platform class: it can only be created once Forms.Init has run.
using System;

namespace Xamarin.Forms.Platform.iOS
{
	public class Platform
	{
		internal Platform ()
		{
			if (!Forms.IsInitialized)
				throw new InvalidOperationException ("You MUST call Xamarin.Forms.Forms.Init (); prior to using it.");
		}
	}
}
