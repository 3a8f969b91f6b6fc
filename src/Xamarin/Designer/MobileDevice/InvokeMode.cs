namespace Xamarin.Designer.MobileDevice
{
	/// <summary>
	/// Which overloads of a called method a lookup returns.
	/// </summary>
	public enum InvokeMode
	{
		/// <summary>Every overload that accepts the argument types, least derived first.</summary>
		All,
	}
}
