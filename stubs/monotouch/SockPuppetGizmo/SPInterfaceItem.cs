// Stand-in for the watch simulator's SockPuppetGizmo layout: items stacked down the screen, a group's items inside it.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.SockPuppetGizmo
{
	// One item of the interface: its view, its plist (none for a table cell) and the items laid out inside it.
	class SPInterfaceItem
	{
		public UIView View;
		public NSDictionary Plist;
		public List<SPInterfaceItem> Items = new List<SPInterfaceItem> ();
		public bool Horizontal;
		public float MinHeight;
		public float DefaultHeight = 40;

		public SPInterfaceItem (UIView view, NSDictionary plist)
		{
			View = view;
			Plist = plist;
		}

		public void Add (SPInterfaceItem item)
		{
			Items.Add (item);
			View.AddSubview (item.View);
		}

		// Places the items one after the other (left to right or top to bottom) and answers the size they take.
		public static SizeF Stack (List<SPInterfaceItem> items, SizeF space, bool horizontal, float spacing)
		{
			float pos = 0, cross = 0;
			foreach (var item in items) {
				var size = item.Measure (space);
				if (horizontal) {
					item.View.Frame = new RectangleF (pos, 0, size.Width, size.Height);
					pos += size.Width + spacing;
					cross = Math.Max (cross, size.Height);
				} else {
					item.View.Frame = new RectangleF (item.AlignedX (space.Width - size.Width), pos, size.Width, size.Height);
					pos += size.Height + spacing;
					cross = Math.Max (cross, size.Width);
				}
			}
			pos = items.Count == 0 ? 0 : pos - spacing;
			return horizontal ? new SizeF (pos, cross) : new SizeF (cross, pos);
		}

		// A width or height of at most 1 is a share of the space, a larger one is in points; the rest comes from the content.
		SizeF Measure (SizeF space)
		{
			float width = Dimension ("width", space.Width), height = Dimension ("height", space.Height);
			var inner = new SizeF (width > 0 ? width : space.Width, height > 0 ? height : space.Height);
			SizeF natural;
			var label = View as UILabel;
			var image = View is UIImageView ? ((UIImageView) View).Image : null;
			if (Items.Count > 0)
				natural = new SizeF (inner.Width, Stack (Items, inner, Horizontal, Number (Plist, "spacing", 4)).Height);
			else if (label != null)
				natural = label.SizeThatFits (new SizeF (inner.Width, 0));
			else if (image != null)
				natural = image.Size;
			else
				natural = new SizeF (inner.Width, DefaultHeight);
			return new SizeF (width > 0 ? width : Math.Min (natural.Width, space.Width), height > 0 ? height : Math.Max (natural.Height, MinHeight));
		}

		float Dimension (string key, float space)
		{
			var value = Number (Plist, key, 0);
			return value <= 1 ? value * space : value;
		}

		float AlignedX (float room)
		{
			var alignment = Plist == null ? null : Plist ["alignment"] as NSString;
			if (alignment == null || room <= 0)
				return 0;
			var text = alignment.ToString ();
			return text == "center" ? room / 2 : text == "right" ? room : 0;
		}

		public static float Number (NSDictionary plist, string key, float defaultValue)
		{
			var number = plist == null ? null : plist [key] as NSNumber;
			return number == null ? defaultValue : number.FloatValue;
		}
	}

	// The interface controller's scrolling column: lays its items out across its width, showing the top of the content below the inset.
	class SPInterfaceColumn : UIScrollView
	{
		public SPInterfaceItem Root;
		public float ScreenHeight;

		public SPInterfaceColumn ()
		{
		}

		public SPInterfaceColumn (IntPtr handle) : base (handle)
		{
		}

		public override void LayoutSubviews ()
		{
			if (Root == null)
				return;
			var size = SPInterfaceItem.Stack (Root.Items, new SizeF (Bounds.Width, ScreenHeight), false, SPInterfaceItem.Number (Root.Plist, "spacing", 4));
			ContentSize = new SizeF (Bounds.Width, size.Height);
			ContentOffset = new PointF (0, -ContentInset.Top);
		}
	}
}
