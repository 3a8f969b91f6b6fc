using System.Drawing;
using System.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// Works out a view's frame from the installed constraints that name it. Each constraint
	/// gives one edge, centre or size of the view in its superview's coordinates, from a constant
	/// or from the superview's bounds, a sibling's frame or a layout guide; relations are taken as
	/// equalities and constraints between a view and itself are left out. An axis with no value
	/// keeps the current one.
	/// </summary>
	class FrameSolver
	{
		readonly ProxiedView view;
		readonly ProxiedView superview;
		float? left, right, centerX, width, top, bottom, centerY, height;

		public FrameSolver (ProxiedView view)
		{
			this.view = view;
			superview = view.Parent as ProxiedView;
		}

		public RectangleF Solve ()
		{
			var id = view.Id;
			foreach (var c in view.GetAffectingConstraints ().OrderBy (k => Rank (k, id))) {
				if (c.FirstItem == c.SecondItem)
					continue;
				float? value;
				LayoutAttribute attribute;
				if (c.FirstItem == id) {
					attribute = c.FirstAttribute;
					var other = c.SecondItem == null ? 0 : GetValue (c.SecondItem, c.SecondAttribute);
					value = other * c.Multiplier + c.Constant;
				} else {
					attribute = c.SecondAttribute;
					var other = GetValue (c.FirstItem, c.FirstAttribute);
					value = c.Multiplier == 0 ? null : (other - c.Constant) / c.Multiplier;
				}
				if (value.HasValue && !IsDetermined (attribute))
					Assign (attribute, value.Value);
			}

			var frame = view.Frame;
			float w = width ?? (left.HasValue && right.HasValue ? right.Value - left.Value : frame.Width);
			float h = height ?? (top.HasValue && bottom.HasValue ? bottom.Value - top.Value : frame.Height);
			float x = left ?? (right.HasValue ? right.Value - w : centerX.HasValue ? centerX.Value - w / 2 : frame.X);
			float y = top ?? (bottom.HasValue ? bottom.Value - h : centerY.HasValue ? centerY.Value - h / 2 : frame.Y);
			return new RectangleF (x, y, w, h);
		}

		/// <summary>
		/// Required constraints come before optional ones, and those placing the view before those
		/// placing a sibling by it (whose frame may not be laid out yet); a constraint only sets
		/// what the ones before it left open.
		/// </summary>
		int Rank (Constraint c, string id)
		{
			bool placesSibling = c.FirstItem != id && superview != null && superview.Subviews.Any (s => s.Id == c.FirstItem);
			return (placesSibling ? 2 : 0) + (c.Priority < 1000 ? 1 : 0);
		}

		bool IsDetermined (LayoutAttribute attribute)
		{
			int slot;
			bool vertical;
			if (!GetSlot (attribute, out slot, out vertical))
				return true;
			var axis = vertical ? new [] { top, bottom, centerY, height } : new [] { left, right, centerX, width };
			return axis [slot].HasValue || axis.Count (v => v.HasValue) >= 2;
		}

		/// <summary>
		/// Where an attribute goes on its axis: 0 the leading or top edge, 1 the trailing or
		/// bottom edge, 2 the centre, 3 the size.
		/// </summary>
		static bool GetSlot (LayoutAttribute attribute, out int slot, out bool vertical)
		{
			vertical = false;
			switch (attribute) {
			case LayoutAttribute.Left:
			case LayoutAttribute.Leading:
			case LayoutAttribute.LeftMargin:
			case LayoutAttribute.LeadingMargin: slot = 0; return true;
			case LayoutAttribute.Right:
			case LayoutAttribute.Trailing:
			case LayoutAttribute.RightMargin:
			case LayoutAttribute.TrailingMargin: slot = 1; return true;
			case LayoutAttribute.CenterX:
			case LayoutAttribute.CenterXWithinMargins: slot = 2; return true;
			case LayoutAttribute.Width: slot = 3; return true;
			}
			vertical = true;
			switch (attribute) {
			case LayoutAttribute.Top:
			case LayoutAttribute.TopMargin:
			case LayoutAttribute.FirstBaseline: slot = 0; return true;
			case LayoutAttribute.Bottom:
			case LayoutAttribute.BottomMargin:
			case LayoutAttribute.Baseline: slot = 1; return true;
			case LayoutAttribute.CenterY:
			case LayoutAttribute.CenterYWithinMargins: slot = 2; return true;
			case LayoutAttribute.Height: slot = 3; return true;
			}
			slot = -1;
			return false;
		}

		void Assign (LayoutAttribute attribute, float value)
		{
			float margin = GetMargin (view);
			switch (attribute) {
			case LayoutAttribute.Left:
			case LayoutAttribute.Leading: left = value; break;
			case LayoutAttribute.LeftMargin:
			case LayoutAttribute.LeadingMargin: left = value - margin; break;
			case LayoutAttribute.Right:
			case LayoutAttribute.Trailing: right = value; break;
			case LayoutAttribute.RightMargin:
			case LayoutAttribute.TrailingMargin: right = value + margin; break;
			case LayoutAttribute.Top:
			case LayoutAttribute.FirstBaseline: top = value; break;
			case LayoutAttribute.TopMargin: top = value - margin; break;
			case LayoutAttribute.Bottom:
			case LayoutAttribute.Baseline: bottom = value; break;
			case LayoutAttribute.BottomMargin: bottom = value + margin; break;
			case LayoutAttribute.CenterX:
			case LayoutAttribute.CenterXWithinMargins: centerX = value; break;
			case LayoutAttribute.CenterY:
			case LayoutAttribute.CenterYWithinMargins: centerY = value; break;
			case LayoutAttribute.Width: width = value; break;
			case LayoutAttribute.Height: height = value; break;
			}
		}

		/// <summary>
		/// The value of an attribute of another item, in the superview's coordinates; null when the
		/// item is neither the superview, a sibling nor a layout guide of the controller.
		/// </summary>
		float? GetValue (string item, LayoutAttribute attribute)
		{
			if (superview == null || item == null)
				return null;
			RectangleF rect;
			float margin;
			if (item == superview.Id) {
				rect = new RectangleF (PointF.Empty, superview.Frame.Size);
				margin = GetMargin (superview);
			} else {
				var sibling = superview.Subviews.FirstOrDefault (s => s.Id == item);
				if (sibling != null) {
					rect = sibling.Frame;
					margin = GetMargin (sibling);
				} else if (!TryGetGuide (item, out rect)) {
					return null;
				} else {
					margin = 0;
				}
			}

			switch (attribute) {
			case LayoutAttribute.Left:
			case LayoutAttribute.Leading: return rect.Left;
			case LayoutAttribute.LeftMargin:
			case LayoutAttribute.LeadingMargin: return rect.Left + margin;
			case LayoutAttribute.Right:
			case LayoutAttribute.Trailing: return rect.Right;
			case LayoutAttribute.RightMargin:
			case LayoutAttribute.TrailingMargin: return rect.Right - margin;
			case LayoutAttribute.Top:
			case LayoutAttribute.FirstBaseline: return rect.Top;
			case LayoutAttribute.TopMargin: return rect.Top + margin;
			case LayoutAttribute.Bottom:
			case LayoutAttribute.Baseline: return rect.Bottom;
			case LayoutAttribute.BottomMargin: return rect.Bottom - margin;
			case LayoutAttribute.CenterX:
			case LayoutAttribute.CenterXWithinMargins: return rect.Left + rect.Width / 2;
			case LayoutAttribute.CenterY:
			case LayoutAttribute.CenterYWithinMargins: return rect.Top + rect.Height / 2;
			case LayoutAttribute.Width: return rect.Width;
			case LayoutAttribute.Height: return rect.Height;
			default: return 0;
			}
		}

		/// <summary>
		/// A top guide spans the top of the superview by its length, a bottom guide its bottom.
		/// </summary>
		bool TryGetGuide (string item, out RectangleF rect)
		{
			rect = RectangleF.Empty;
			var controller = superview.Parent as ProxiedViewController;
			if (controller == null || controller.LayoutGuides == null)
				return false;
			var guide = controller.LayoutGuides.FirstOrDefault (g => g.Id == item);
			if (guide == null)
				return false;
			var size = superview.Frame.Size;
			rect = guide.Type == "bottom"
				? new RectangleF (0, size.Height - guide.Length, size.Width, guide.Length)
				: new RectangleF (0, 0, size.Width, guide.Length);
			return true;
		}

		/// <summary>
		/// Layout margins: for a controller's root view 20 points when it is as wide as the largest
		/// phone or wider (the 600-point canvas among them), else 16; 8 for other views.
		/// </summary>
		static float GetMargin (ProxiedView v)
		{
			if (v.Parent is ProxiedViewController)
				return v.Frame.Width >= 414 ? 20 : 16;
			return 8;
		}
	}
}
