namespace Xamarin.Interface.Model
{
	/// <summary>
	/// A file of Xcode's designer data, sent to the designer with the session.
	/// </summary>
	public class DataPackEntry
	{
		public string Filename { get; set; }
		public byte[] Content { get; set; }
	}
}
