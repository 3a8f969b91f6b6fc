namespace Xamarin.Interface.Dynamic
{
	/// <summary>
	/// An assembly of custom controls sent by the designer; Symbols may be null.
	/// </summary>
	public class AssemblyResource
	{
		public string Name { get; set; }
		public byte[] Content { get; set; }
		public byte[] Symbols { get; set; }
	}
}
