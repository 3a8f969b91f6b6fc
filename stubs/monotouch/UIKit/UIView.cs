// Stand-in for the iOS UIKit binding: UIView as plain state (frame, subviews, autoresizing, constraints kept but not solved).
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.CoreAnimation;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.UIKit
{
	public partial class UIView : UIResponder
	{
		RectangleF frame;
		PointF boundsOrigin;
		UIView superview;
		readonly List<UIView> subviews = new List<UIView> ();
		readonly List<NSLayoutConstraint> constraints = new List<NSLayoutConstraint> ();
		bool hidden;
		float alpha = 1;
		bool opaque = true;
		bool needsLayout = true;
		bool autosizesSubviews = true;
		bool translatesAutoresizingMaskIntoConstraints = true;
		UIColor backgroundColor;
		UIColor tintColor;
		CALayer layer;
		readonly float [] huggingPriority = { 250, 250 };
		readonly float [] compressionResistancePriority = { 750, 750 };
		NSObject [] layoutVariables;
		static UIColor defaultTintColor;

		public UIView ()
		{
		}

		public UIView (IntPtr handle) : base (handle)
		{
		}

		public UIView (RectangleF frame)
		{
			Frame = frame;
		}

		public static float NoIntrinsicMetric {
			get { return -1; }
		}

		public virtual RectangleF Frame {
			get { return frame; }
			set {
				var old = frame.Size;
				frame = value;
				if (old != value.Size) {
					if (autosizesSubviews)
						foreach (var view in subviews)
							view.Autoresize (old, value.Size);
					SetNeedsLayout ();
					if (superview != null)
						superview.SubviewResized (this, old);
				}
			}
		}

		internal virtual void SubviewResized (UIView view, SizeF oldSize)
		{
		}

		public RectangleF Bounds {
			get { return new RectangleF (boundsOrigin, frame.Size); }
			set {
				boundsOrigin = value.Location;
				var center = Center;
				Frame = new RectangleF (center.X - value.Width / 2, center.Y - value.Height / 2, value.Width, value.Height);
			}
		}

		public PointF Center {
			get { return new PointF (frame.X + frame.Width / 2, frame.Y + frame.Height / 2); }
			set { Frame = new RectangleF (value.X - frame.Width / 2, value.Y - frame.Height / 2, frame.Width, frame.Height); }
		}

		public UIView Superview {
			get { return superview; }
		}

		public UIView [] Subviews {
			get { return subviews.ToArray (); }
		}

		[Export ("hidden")]
		public bool Hidden {
			get { return hidden; }
			set { hidden = value; }
		}

		[Export ("alpha")]
		public float Alpha {
			get { return alpha; }
			set { alpha = Math.Max (0, Math.Min (1, value)); }
		}

		[Export ("opaque")]
		public virtual bool Opaque {
			get { return opaque; }
			set { opaque = value; }
		}

		[Export ("backgroundColor")]
		public virtual UIColor BackgroundColor {
			get { return backgroundColor; }
			set { backgroundColor = value; }
		}

		// An unset tint is inherited from the superview, as UIKit does; the root default is the system blue.
		[Export ("tintColor")]
		public UIColor TintColor {
			get {
				if (tintColor != null)
					return tintColor;
				if (superview != null)
					return superview.TintColor;
				if (defaultTintColor == null)
					defaultTintColor = UIColor.FromRGBA (0f, 122 / 255f, 1f, 1f);
				return defaultTintColor;
			}
			set { tintColor = value; }
		}

		[Export ("clipsToBounds")]
		public bool ClipsToBounds { get; set; }

		public bool AutosizesSubviews {
			get { return autosizesSubviews; }
			set { autosizesSubviews = value; }
		}

		public UIViewAutoresizing AutoresizingMask { get; set; }

		[Export ("contentMode")]
		public UIViewContentMode ContentMode { get; set; }

		[Export ("userInteractionEnabled")]
		public bool UserInteractionEnabled { get; set; }

		public bool MultipleTouchEnabled { get; set; }

		public bool ClearsContextBeforeDrawing { get; set; }

		public bool TranslatesAutoresizingMaskIntoConstraints {
			get { return translatesAutoresizingMaskIntoConstraints; }
			set { translatesAutoresizingMaskIntoConstraints = value; }
		}

		public CALayer Layer {
			get {
				if (layer == null)
					layer = new CALayer { WeakDelegate = this };
				return layer;
			}
		}

		// The intrinsic size is read through its selector, so that a swizzled implementation answers.
		public virtual SizeF IntrinsicContentSize {
			get { return Messaging.SizeF_objc_msgSend (Handle, Selector.GetHandle ("intrinsicContentSize")); }
		}

		[Export ("intrinsicContentSize")]
		public virtual SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (NoIntrinsicMetric, NoIntrinsicMetric);
		}

		public void InvalidateIntrinsicContentSize ()
		{
			SetNeedsLayout ();
			if (superview != null)
				superview.SetNeedsLayout ();
		}

		public virtual SizeF SizeThatFits (SizeF size)
		{
			return frame.Size;
		}

		public RectangleF AlignmentRectForFrame (RectangleF frame)
		{
			return frame;
		}

		public UIView ViewForBaselineLayout {
			get { return this; }
		}

		public UIView ViewForFirstBaselineLayout {
			get { return this; }
		}

		public virtual void Draw (RectangleF rect)
		{
		}

		public void AddSubview (UIView view)
		{
			InsertSubview (view, subviews.Count);
		}

		public void AddSubviews (params UIView [] views)
		{
			if (views == null)
				return;
			foreach (var view in views)
				AddSubview (view);
		}

		public void InsertSubview (UIView view, int index)
		{
			// A null view or the view itself is silently ignored here; UIKit raises an exception
			// when a view is added as its own subview.
			if (view == null || view == this)
				return;
			if (view.superview == this && subviews.IndexOf (view) < index)
				index--;
			view.RemoveFromSuperview ();
			subviews.Insert (Math.Max (0, Math.Min (index, subviews.Count)), view);
			view.superview = this;
			SetNeedsLayout ();
		}

		public void InsertSubviewBelow (UIView view, UIView siblingSubview)
		{
			var index = subviews.IndexOf (siblingSubview);
			InsertSubview (view, index < 0 ? subviews.Count : index);
		}

		// Constraints that name the view leave its former ancestors with it, as in UIKit.
		public void RemoveFromSuperview ()
		{
			if (superview == null)
				return;
			for (var view = superview; view != null; view = view.superview)
				view.constraints.RemoveAll (c => c.FirstItem == this || c.SecondItem == this);
			superview.subviews.Remove (this);
			superview.SetNeedsLayout ();
			superview = null;
		}

		public bool IsDescendantOfView (UIView view)
		{
			for (var v = this; v != null; v = v.superview)
				if (v == view)
					return true;
			return false;
		}

		public void SetNeedsLayout ()
		{
			// Only sets a flag: layout runs when LayoutIfNeeded is called, whereas UIKit also lays
			// views out on its next update cycle.
			needsLayout = true;
		}

		/// <summary>
		/// Constraints are gathered and checked for conflicts but never solved, so frames come only
		/// from LayoutSubviews overrides and autoresizing; UIKit sets frames from the solved
		/// constraints here.
		/// </summary>
		public void LayoutIfNeeded ()
		{
			var all = new List<NSLayoutConstraint> ();
			CollectConstraints (all);
			NSLayoutConstraint.ReportConflicts (all);
			LayoutTree ();
		}

		void LayoutTree ()
		{
			if (needsLayout) {
				needsLayout = false;
				LayoutSubviews ();
			}
			foreach (var view in subviews.ToArray ())
				view.LayoutTree ();
		}

		void CollectConstraints (List<NSLayoutConstraint> list)
		{
			list.AddRange (constraints);
			foreach (var view in subviews)
				view.CollectConstraints (list);
		}

		/// <summary>
		/// Empty here; UIKit's default implementation positions subviews from their constraints.
		/// </summary>
		public virtual void LayoutSubviews ()
		{
		}

		// Autoresizing: the change of the superview's size goes to the flexible parts of each axis in proportion to their sizes.
		void Autoresize (SizeF oldSuperSize, SizeF newSuperSize)
		{
			if (!translatesAutoresizingMaskIntoConstraints)
				return;
			var mask = AutoresizingMask;
			float x, width, y, height;
			Distribute (newSuperSize.Width - oldSuperSize.Width, oldSuperSize.Width, frame.X, frame.Width,
				(mask & UIViewAutoresizing.FlexibleLeftMargin) != 0, (mask & UIViewAutoresizing.FlexibleWidth) != 0,
				(mask & UIViewAutoresizing.FlexibleRightMargin) != 0, out x, out width);
			Distribute (newSuperSize.Height - oldSuperSize.Height, oldSuperSize.Height, frame.Y, frame.Height,
				(mask & UIViewAutoresizing.FlexibleTopMargin) != 0, (mask & UIViewAutoresizing.FlexibleHeight) != 0,
				(mask & UIViewAutoresizing.FlexibleBottomMargin) != 0, out y, out height);
			Frame = new RectangleF (x, y, Math.Max (0, width), Math.Max (0, height));
		}

		static void Distribute (float delta, float superSize, float min, float size, bool flexMin, bool flexSize, bool flexMax, out float newMin, out float newSize)
		{
			newMin = min;
			newSize = size;
			var max = superSize - min - size;
			var count = (flexMin ? 1 : 0) + (flexSize ? 1 : 0) + (flexMax ? 1 : 0);
			if (count == 0 || delta == 0)
				return;
			var total = (flexMin ? min : 0) + (flexSize ? size : 0) + (flexMax ? max : 0);
			if (total > 0) {
				if (flexMin)
					newMin += delta * min / total;
				if (flexSize)
					newSize += delta * size / total;
			} else {
				if (flexMin)
					newMin += delta / count;
				if (flexSize)
					newSize += delta / count;
			}
		}

		public void AddConstraint (NSLayoutConstraint constraint)
		{
			if (constraint != null && !constraints.Contains (constraint)) {
				constraints.Add (constraint);
				constraint.Broken = false;
			}
			SetNeedsLayout ();
		}

		public void AddConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var constraint in constraints)
				AddConstraint (constraint);
		}

		public void RemoveConstraint (NSLayoutConstraint constraint)
		{
			constraints.Remove (constraint);
			SetNeedsLayout ();
		}

		public void RemoveConstraints (NSLayoutConstraint [] constraints)
		{
			foreach (var constraint in constraints)
				RemoveConstraint (constraint);
		}

		internal bool HoldsConstraint (NSLayoutConstraint constraint)
		{
			return constraints.Contains (constraint);
		}

		public void SetContentHuggingPriority (float priority, UILayoutConstraintAxis axis)
		{
			huggingPriority [(int) axis] = priority;
		}

		public void SetContentCompressionResistancePriority (float priority, UILayoutConstraintAxis axis)
		{
			compressionResistancePriority [(int) axis] = priority;
		}

		// The layout engine's variables for x, y, width and height: one stable object per view and axis.
		NSObject LayoutVariable (int index)
		{
			if (layoutVariables == null)
				layoutVariables = new NSObject [] { new NSObject (), new NSObject (), new NSObject (), new NSObject () };
			return layoutVariables [index];
		}

		[Export ("nsli_minXVariable")]
		public NSObject MinXVariable ()
		{
			return LayoutVariable (0);
		}

		[Export ("nsli_minYVariable")]
		public NSObject MinYVariable ()
		{
			return LayoutVariable (1);
		}

		[Export ("nsli_boundsWidthVariable")]
		public NSObject BoundsWidthVariable ()
		{
			return LayoutVariable (2);
		}

		[Export ("nsli_boundsHeightVariable")]
		public NSObject BoundsHeightVariable ()
		{
			return LayoutVariable (3);
		}

		// For a view laid out by constraints: each of x, y, width and height that no installed constraint
		// names (width and height count as fixed by an intrinsic size or by two horizontal or vertical edges).
		[Export ("_layoutVariablesWithAmbiguousValue")]
		public NSArray LayoutVariablesWithAmbiguousValue ()
		{
			var result = new List<NSObject> ();
			if (!translatesAutoresizingMaskIntoConstraints) {
				var horizontal = new HashSet<NSLayoutAttribute> ();
				var vertical = new HashSet<NSLayoutAttribute> ();
				bool width = false, height = false;
				for (var view = this; view != null; view = view.superview) {
					foreach (var c in view.constraints) {
						if (!c.Active)
							continue;
						if (c.FirstItem == this)
							Classify (c.FirstAttribute, horizontal, vertical, ref width, ref height);
						if (c.SecondItem == this)
							Classify (c.SecondAttribute, horizontal, vertical, ref width, ref height);
					}
				}
				var intrinsic = IntrinsicContentSize;
				if (horizontal.Count == 0)
					result.Add (LayoutVariable (0));
				if (vertical.Count == 0)
					result.Add (LayoutVariable (1));
				if (!width && horizontal.Count < 2 && intrinsic.Width == NoIntrinsicMetric)
					result.Add (LayoutVariable (2));
				if (!height && vertical.Count < 2 && intrinsic.Height == NoIntrinsicMetric)
					result.Add (LayoutVariable (3));
			}
			return NSArray.FromNSObjects (result.ToArray ());
		}

		static void Classify (NSLayoutAttribute attribute, HashSet<NSLayoutAttribute> horizontal, HashSet<NSLayoutAttribute> vertical, ref bool width, ref bool height)
		{
			switch (attribute) {
			case NSLayoutAttribute.Width:
				width = true;
				break;
			case NSLayoutAttribute.Height:
				height = true;
				break;
			case NSLayoutAttribute.Left:
			case NSLayoutAttribute.Right:
			case NSLayoutAttribute.Leading:
			case NSLayoutAttribute.Trailing:
			case NSLayoutAttribute.CenterX:
			case NSLayoutAttribute.LeftMargin:
			case NSLayoutAttribute.RightMargin:
			case NSLayoutAttribute.LeadingMargin:
			case NSLayoutAttribute.TrailingMargin:
			case NSLayoutAttribute.CenterXWithinMargins:
				horizontal.Add (attribute);
				break;
			case NSLayoutAttribute.NoAttribute:
				break;
			default:
				vertical.Add (attribute);
				break;
			}
		}
	}
}
