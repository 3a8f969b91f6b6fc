using System;
using System.Linq;
using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	/// <summary>
	/// A layout constraint of the document. Its values are read from its element, the constant for
	/// the current size class; it is held by the view whose constraints element lists it
	/// (ParentView) and names its items by id.
	/// </summary>
	public class Constraint : ProxiedUiKitObject
	{
		/// <summary>
		/// The first item's id; a constraint without one is on the view that holds it.
		/// </summary>
		public string FirstItem {
			get {
				var item = Attribute ("firstItem");
				if (item != null || Element == null || Element.Parent == null || Element.Parent.Parent == null)
					return item;
				return (string)Element.Parent.Parent.Attribute ("id");
			}
		}

		public string SecondItem {
			get { return Attribute ("secondItem"); }
		}

		public LayoutAttribute FirstAttribute {
			get { return ParseEnum (Attribute ("firstAttribute"), LayoutAttribute.NoAttribute); }
		}

		public LayoutAttribute SecondAttribute {
			get { return ParseEnum (Attribute ("secondAttribute"), LayoutAttribute.NoAttribute); }
		}

		public NSLayoutRelation Relation {
			get { return ParseEnum (Attribute ("relation"), NSLayoutRelation.Equal); }
		}

		/// <summary>
		/// The multiplier, also written as a ratio such as "16:9".
		/// </summary>
		public float Multiplier {
			get {
				var text = Attribute ("multiplier");
				return string.IsNullOrEmpty (text) ? 1 : text.ToDesignerMultiplier ();
			}
		}

		public float Constant {
			get { return Element == null ? 0 : Element.AttributeOrDefault ("constant", (SizeClass?)CurrentSizeClass, "0").ToDesignerFloat (); }
		}

		public float Priority {
			get { return (Attribute ("priority") ?? "1000").ToDesignerFloat (); }
		}

		/// <summary>
		/// Whether the holder's variations leave the constraint installed in the current size class.
		/// </summary>
		public bool Installed {
			get { return IsIncludedByMask ("constraints"); }
		}

		/// <summary>
		/// Set when the layout reported the native constraint among conflicting ones.
		/// </summary>
		public bool Conflicting { get; set; }

		public ProxiedView ParentView {
			get { return Parent as ProxiedView; }
		}

		/// <summary>
		/// True when an installed constraint, held by the view or one of its ancestors, names it.
		/// </summary>
		public static bool HasConstraintsAffecting (ProxiedView view)
		{
			return view.GetAffectingConstraints ().Any ();
		}

		internal bool Names (string id)
		{
			return id != null && (FirstItem == id || SecondItem == id);
		}

		static T ParseEnum<T> (string text, T defaultValue) where T : struct
		{
			T value;
			return !string.IsNullOrEmpty (text) && Enum.TryParse (text, true, out value) ? value : defaultValue;
		}
	}
}
