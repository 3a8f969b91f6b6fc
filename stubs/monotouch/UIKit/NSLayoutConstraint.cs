// Stand-in for the iOS UIKit binding: NSLayoutConstraint kept as data, and UIKit's report of required constraints that conflict.
using System;
using System.Collections.Generic;
using System.Text;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Keeps a constraint's items, attributes, relation, multiplier, constant and priority as plain
	/// fields, with no layout solving. Active is derived from whether a view on the first item's
	/// superview chain holds the constraint. ReportConflicts only catches pairs of required equal
	/// constraints that differ in nothing but their constant, where UIKit's solver reports any set
	/// of required constraints it cannot satisfy.
	/// </summary>
	public class NSLayoutConstraint : NSObject
	{
		NSObject firstItem;
		NSObject secondItem;
		NSLayoutAttribute firstAttribute;
		NSLayoutAttribute secondAttribute;
		NSLayoutRelation relation;
		float multiplier = 1;
		float priority = 1000;
		internal bool Broken;

		public NSLayoutConstraint ()
		{
		}

		public NSLayoutConstraint (IntPtr handle) : base (handle)
		{
		}

		public static NSLayoutConstraint Create (INativeObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, INativeObject view2, NSLayoutAttribute attribute2, float multiplier, float constant)
		{
			return new NSLayoutConstraint {
				firstItem = ToObject (view1),
				firstAttribute = attribute1,
				relation = relation,
				secondItem = ToObject (view2),
				secondAttribute = attribute2,
				multiplier = multiplier,
				Constant = constant
			};
		}

		static NSObject ToObject (INativeObject item)
		{
			if (item == null)
				return null;
			return item as NSObject ?? Runtime.GetNSObject (item.Handle);
		}

		public NSObject FirstItem {
			get { return firstItem; }
		}

		public NSObject SecondItem {
			get { return secondItem; }
		}

		public NSLayoutAttribute FirstAttribute {
			get { return firstAttribute; }
		}

		public NSLayoutAttribute SecondAttribute {
			get { return secondAttribute; }
		}

		public float Constant { get; set; }

		public float Priority {
			get { return priority; }
			set { priority = value; }
		}

		// Active while installed on a view and not broken by a conflict; activating installs it on the
		// nearest common ancestor of its items.
		public bool Active {
			get { return !Broken && Holder != null; }
			set {
				if (value == Active)
					return;
				if (!value) {
					Holder.RemoveConstraint (this);
					return;
				}
				Broken = false;
				var first = firstItem as UIView;
				var second = secondItem as UIView;
				var holder = first;
				// With no second item, the loop stops at once and the first item itself holds the
				// constraint.
				while (holder != null && second != null && !second.IsDescendantOfView (holder))
					holder = holder.Superview;
				if (holder == null)
					throw new InvalidOperationException ("The constraint's items have no common ancestor.");
				holder.AddConstraint (this);
			}
		}

		UIView Holder {
			get {
				for (var view = firstItem as UIView; view != null; view = view.Superview)
					if (view.HoldsConstraint (this))
						return view;
				return null;
			}
		}

		public override string Description {
			get {
				var text = new StringBuilder ();
				text.AppendFormat ("<NSLayoutConstraint:0x{0:x} {1} {2} ", Handle.ToInt64 (), ItemName (firstItem, firstAttribute),
					relation == NSLayoutRelation.Equal ? "==" : relation == NSLayoutRelation.LessThanOrEqual ? "<=" : ">=");
				if (secondItem == null) {
					text.Append (Constant);
				} else {
					text.Append (ItemName (secondItem, secondAttribute));
					if (multiplier != 1)
						text.AppendFormat ("*{0}", multiplier);
					if (Constant != 0)
						text.AppendFormat (" {0} {1}", Constant < 0 ? "-" : "+", Math.Abs (Constant));
				}
				if (priority != 1000)
					text.AppendFormat (" @{0}", priority);
				text.Append (">");
				return text.ToString ();
			}
		}

		static string ItemName (NSObject item, NSLayoutAttribute attribute)
		{
			var name = attribute.ToString ();
			return string.Format ("{0}:0x{1:x}.{2}", item == null ? "nil" : item.GetType ().Name, item == null ? 0 : item.Handle.ToInt64 (),
				char.ToLowerInvariant (name [0]) + name.Substring (1));
		}

		bool Conflicts (NSLayoutConstraint other)
		{
			return priority >= 1000 && other.priority >= 1000 && relation == NSLayoutRelation.Equal && other.relation == NSLayoutRelation.Equal
				&& firstItem == other.firstItem && firstAttribute == other.firstAttribute
				&& secondItem == other.secondItem && secondAttribute == other.secondAttribute
				&& multiplier == other.multiplier && Math.Abs (Constant - other.Constant) > 0.001f;
		}

		// Two required constraints that fix one attribute of one item to different constants: UIKit's report
		// goes to standard error and the later constraint is broken, so it is reported once.
		internal static void ReportConflicts (List<NSLayoutConstraint> constraints)
		{
			for (int i = 0; i < constraints.Count; i++) {
				var first = constraints [i];
				for (int j = i + 1; j < constraints.Count && !first.Broken; j++) {
					var second = constraints [j];
					if (second.Broken || second == first || !first.Conflicts (second))
						continue;
					second.Broken = true;
					var report = new StringBuilder ();
					report.AppendLine ("Unable to simultaneously satisfy constraints.");
					report.AppendLine ("\tProbably at least one of the constraints in the following list is one you don't want.");
					report.AppendLine ("(");
					report.AppendFormat ("    \"{0}\",", first.Description).AppendLine ();
					report.AppendFormat ("    \"{0}\"", second.Description).AppendLine ();
					report.AppendLine (")");
					report.AppendLine ();
					report.AppendLine ("Will attempt to recover by breaking constraint ");
					report.AppendLine (second.Description);
					Console.Error.Write (report.ToString ());
				}
			}
		}
	}
}
