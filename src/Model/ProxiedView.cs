using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// The model of a view: its subviews, the constraints it holds, and the frames measured for
	/// the designer.
	/// </summary>
	public class ProxiedView : ProxiedUiKitObject
	{
		public ProxiedView ()
		{
			Subviews = new ProxiedView [0];
			Constraints = new List<Constraint> ();
			PlaceholderIntrinsicSize = new SizeF (-1, -1);
		}

		public ProxiedView[] Subviews { get; private set; }

		/// <summary>
		/// Replaces the subviews, which become owned by this view.
		/// </summary>
		public void SetSubviews (params ProxiedView[] views)
		{
			foreach (var v in views)
				v.Parent = this;
			Subviews = views;
		}

		/// <summary>
		/// The constraints held by this view (its constraints element).
		/// </summary>
		public List<Constraint> Constraints { get; private set; }

		public RectangleF ConstrainedFrame { get; set; }
		public RectangleF BaselineFrame { get; set; }
		public RectangleF DocumentFrameDelta { get; set; }
		public SizeF IntrinsicSize { get; set; }
		public ConstraintTypeFlags[] MissingConstraintTypes { get; set; }

		/// <summary>
		/// The native constraints (NSLayoutConstraint[]) that pin a frame-only view while it is
		/// measured.
		/// </summary>
		public object TemporaryConstraints { get; set; }
		public object TemporarySuperviewConstraints { get; set; }

		/// <summary>
		/// The placeholder intrinsic size; -1 on an axis stands for "infinite".
		/// </summary>
		public SizeF PlaceholderIntrinsicSize { get; set; }

		public bool HasPlaceholderIntrinsicWidth {
			get { return Element != null && Element.Attribute ("placeholderIntrinsicWidth") != null; }
		}

		public bool HasPlaceholderIntrinsicHeight {
			get { return Element != null && Element.Attribute ("placeholderIntrinsicHeight") != null; }
		}

		/// <summary>
		/// Whether the view is installed in the current size class (its superview's variations).
		/// </summary>
		public bool Installed {
			get { return IsIncludedByMask ("subviews"); }
		}

		/// <summary>
		/// A view placed by a superview (not a root or top-level view) can be pinned by constraints;
		/// items, cells and sections are placed by their containers instead.
		/// </summary>
		public virtual bool CanConstrain {
			get { return Parent is ProxiedView; }
		}

		/// <summary>
		/// The document's value when it states one; otherwise only root and top-level views of an
		/// autolayout document (or of none) translate their autoresizing mask.
		/// </summary>
		public bool TranslatesAutoresizingMaskIntoConstraints {
			get {
				var value = Attribute ("translatesAutoresizingMaskIntoConstraints");
				if (value != null)
					return value == "YES";
				var doc = Document;
				return !((doc == null || doc.UseAutolayout) && Parent is ProxiedView);
			}
		}

		public override IEnumerable<ModelObject> Children {
			get { return Subviews; }
		}

		/// <summary>
		/// The native autoresizing flag is set only on views that constraints may place, never on a
		/// controller's root view.
		/// </summary>
		public static bool CanSetTranslatesAutoresizingMaskIntoConstraints (ModelObject parentModel, ProxiedView view)
		{
			return view.CanConstrain && !(parentModel is ProxiedViewController);
		}

		/// <summary>
		/// The constraints a stack view's layout depends on: its own and those of its superview
		/// that name it.
		/// </summary>
		public IEnumerable<Constraint> GetSupportingConstraints ()
		{
			var superview = Parent as ProxiedView;
			var id = Id;
			var fromSuperview = superview == null ? Enumerable.Empty<Constraint> () : superview.Constraints.Where (c => c.Names (id));
			return Constraints.Concat (fromSuperview);
		}

		/// <summary>
		/// The installed constraints, held by this view or an ancestor, that name this view.
		/// </summary>
		internal IEnumerable<Constraint> GetAffectingConstraints ()
		{
			var id = Id;
			if (id == null)
				return Enumerable.Empty<Constraint> ();
			var holders = new List<ProxiedView> ();
			for (var v = this; v != null; v = v.Parent as ProxiedView)
				holders.Add (v);
			return holders.SelectMany (v => v.Constraints).Where (c => c.Installed && c.Names (id));
		}

		/// <summary>
		/// The variation element for exactly this size class, or null.
		/// </summary>
		public XElement GetVariation (SizeClass sizeClass)
		{
			if (Element == null)
				return null;
			return Element.Elements ("variation").FirstOrDefault (v => {
				SizeClass s;
				return SizeClassExtensions.TryParseVariationKey ((string)v.Attribute ("key"), out s) && s == sizeClass;
			});
		}

		/// <summary>
		/// Recomputes the frame from the installed constraints that name this view, against the
		/// superview's bounds, its siblings' frames and the controller's layout guides. A changed
		/// frame is also written to the document (to the variation of the current size class, made
		/// when missing) so a new parse picks it up. True when the frame changed.
		/// </summary>
		public bool UpdateFrameFromConstraints ()
		{
			var frame = new FrameSolver (this).Solve ();
			if (Near (frame.X, Frame.X) && Near (frame.Y, Frame.Y) && Near (frame.Width, Frame.Width) && Near (frame.Height, Frame.Height))
				return false;

			SetFrame (frame);
			WriteFrame (frame);
			return true;
		}

		static bool Near (float a, float b)
		{
			return Math.Abs (a - b) < 0.01f;
		}

		void WriteFrame (RectangleF frame)
		{
			if (Element == null)
				return;
			var sizeClass = CurrentSizeClass;
			var target = Element;
			if (sizeClass != SizeClass.Any) {
				target = GetVariation (sizeClass);
				if (target == null) {
					target = new XElement ("variation", new XAttribute ("key", sizeClass.ToVariationKey ()));
					Element.Add (target);
				}
			}
			var rect = target.ElementByKey ("frame");
			if (rect == null) {
				rect = new XElement ("rect", new XAttribute ("key", "frame"));
				target.AddFirst (rect);
			}
			rect.SetAttributeValue ("x", frame.X.ToDesignerString ());
			rect.SetAttributeValue ("y", frame.Y.ToDesignerString ());
			rect.SetAttributeValue ("width", frame.Width.ToDesignerString ());
			rect.SetAttributeValue ("height", frame.Height.ToDesignerString ());
		}
	}
}
