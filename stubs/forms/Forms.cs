// Stand-in for the Forms class of the Forms iOS platform assembly: Init records that Forms was initialised.
namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }

		public static void Init ()
		{
			IsInitialized = true;
		}
	}
}
