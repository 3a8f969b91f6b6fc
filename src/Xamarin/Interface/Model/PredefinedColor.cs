namespace Xamarin.Interface.Model
{
	/// <summary>
	/// A colour the designer offers by name; Name is the system colour's name, or null for a plain
	/// colour, and Color its string as UIColorConverter writes it.
	/// </summary>
	public class PredefinedColor
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public string Color { get; set; }

		public static PredefinedColor New (string name, string description, string color)
		{
			return new PredefinedColor { Name = name, Description = description, Color = color };
		}
	}
}
