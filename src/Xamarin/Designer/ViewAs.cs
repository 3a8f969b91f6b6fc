namespace Xamarin.Designer
{
	/// <summary>
	/// How the server shows documents, chosen by the VIEW_AS environment variable.
	/// </summary>
	public enum ViewAs
	{
		Default,
		LegacyUI,
		Carousel,
	}
}
