namespace MonoTouch.Design
{
	/// <summary>
	/// A segue from its owning controller to the controller with the Destination id.
	/// </summary>
	public class Segue : ModelObject
	{
		public string Destination {
			get { return Attribute ("destination"); }
		}

		public string Kind {
			get { return Attribute ("kind"); }
		}

		/// <summary>
		/// The kind, with relationships named by what they make: "root" for a navigation
		/// controller's root, "tab" for a tab of a tab bar controller, else the relationship.
		/// </summary>
		public string RichKind {
			get {
				if (Kind != "relationship")
					return Kind;
				var relationship = Attribute ("relationship");
				switch (relationship) {
				case "rootViewController": return "root";
				case "viewControllers": return "tab";
				default: return relationship;
				}
			}
		}
	}
}
