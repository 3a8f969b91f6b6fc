// Stand-in for the Platform class of the Forms iOS platform assembly: it can only be created once Forms.Init has run.
using System;

namespace Xamarin.Forms.Platform.iOS
{
	public class Platform
	{
		internal Platform ()
		{
			if (!Forms.IsInitialized)
				throw new InvalidOperationException ("Forms.Init has not run, so there is no platform yet");
		}
	}
}
