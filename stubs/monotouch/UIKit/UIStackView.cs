// Stand-in for the iOS UIKit binding: UIStackView, laying out its arranged subviews along its axis.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MonoTouch.UIKit
{
	public class UIStackView : UIView
	{
		readonly List<UIView> arrangedSubviews = new List<UIView> ();

		public UIStackView ()
		{
		}

		public UIStackView (IntPtr handle) : base (handle)
		{
		}

		public UILayoutConstraintAxis Axis { get; set; }

		public UIStackViewDistribution Distribution { get; set; }

		public UIStackViewAlignment Alignment { get; set; }

		public float Spacing { get; set; }

		public void AddArrangedSubview (UIView view)
		{
			InsertArrangedSubview (view, arrangedSubviews.Count);
		}

		public void InsertArrangedSubview (UIView view, int stackIndex)
		{
			arrangedSubviews.Remove (view);
			arrangedSubviews.Insert (Math.Min (stackIndex, arrangedSubviews.Count), view);
			if (view.Superview != this)
				AddSubview (view);
			SetNeedsLayout ();
		}

		// The preferred length of a view along an axis: its intrinsic size, else its current size.
		static float Length (UIView view, bool horizontal)
		{
			var intrinsic = view.IntrinsicContentSize;
			var value = horizontal ? intrinsic.Width : intrinsic.Height;
			if (value == NoIntrinsicMetric)
				value = horizontal ? view.Frame.Width : view.Frame.Height;
			return Math.Max (0, value);
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			var horizontal = Axis == UILayoutConstraintAxis.Horizontal;
			float along = 0, across = 0;
			int count = 0;
			foreach (var view in arrangedSubviews) {
				if (view.Hidden)
					continue;
				along += Length (view, horizontal);
				across = Math.Max (across, Length (view, !horizontal));
				count++;
			}
			along += Math.Max (0, count - 1) * Spacing;
			return horizontal ? new SizeF (along, across) : new SizeF (across, along);
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			var visible = arrangedSubviews.FindAll (v => !v.Hidden && v.Superview == this);
			if (visible.Count == 0)
				return;
			var horizontal = Axis == UILayoutConstraintAxis.Horizontal;
			var bounds = Bounds;
			var total = horizontal ? bounds.Width : bounds.Height;
			var cross = horizontal ? bounds.Height : bounds.Width;
			var lengths = new float [visible.Count];
			float sum = 0;
			for (int i = 0; i < lengths.Length; i++) {
				lengths [i] = Length (visible [i], horizontal);
				sum += lengths [i];
			}
			var spacing = Spacing;
			var free = total - sum - spacing * (visible.Count - 1);
			// With Fill, the default here, all free or missing space goes to the last view,
			// whereas UIKit chooses by content hugging and compression resistance priorities;
			// EqualCentering is spaced like EqualSpacing here, while UIKit spaces the views'
			// centres equally.
			switch (Distribution) {
			case UIStackViewDistribution.FillEqually:
				for (int i = 0; i < lengths.Length; i++)
					lengths [i] = Math.Max (0, (total - spacing * (visible.Count - 1)) / visible.Count);
				break;
			case UIStackViewDistribution.FillProportionally:
				for (int i = 0; i < lengths.Length; i++)
					lengths [i] = sum > 0 ? Math.Max (0, lengths [i] + free * lengths [i] / sum) : 0;
				break;
			case UIStackViewDistribution.EqualSpacing:
			case UIStackViewDistribution.EqualCentering:
				if (visible.Count > 1)
					spacing = Math.Max (spacing, (total - sum) / (visible.Count - 1));
				break;
			default:
				lengths [lengths.Length - 1] = Math.Max (0, lengths [lengths.Length - 1] + free);
				break;
			}
			float position = 0;
			for (int i = 0; i < visible.Count; i++) {
				var view = visible [i];
				var size = Alignment == UIStackViewAlignment.Fill ? cross : Math.Min (cross, Length (view, !horizontal));
				// The baseline alignments place views as Leading does here, whereas UIKit lines up
				// their text baselines.
				var offset = Alignment == UIStackViewAlignment.Center ? (cross - size) / 2 : Alignment == UIStackViewAlignment.Trailing ? cross - size : 0;
				view.Frame = horizontal ? new RectangleF (position, offset, lengths [i], size) : new RectangleF (offset, position, size, lengths [i]);
				position += lengths [i] + spacing;
			}
		}
	}
}
