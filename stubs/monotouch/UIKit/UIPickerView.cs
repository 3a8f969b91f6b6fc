// Stand-in for the iOS UIKit binding: UIPickerView, which asks its model for components, rows and titles and shows the rows about the selection.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIPickerView : UIView
	{
		const float RowHeight = 32;
		UIPickerViewModel model;
		readonly Dictionary<int, int> selectedRows = new Dictionary<int, int> ();
		readonly List<UIView> rowViews = new List<UIView> ();

		public UIPickerView ()
		{
		}

		public UIPickerView (IntPtr handle) : base (handle)
		{
		}

		public UIPickerViewModel Model {
			get { return model; }
			set {
				model = value;
				SetNeedsLayout ();
			}
		}

		public bool ShowSelectionIndicator { get; set; }

		public int NumberOfComponents {
			get { return model == null ? 0 : model.GetComponentCount (this); }
		}

		public void Select (int row, int component, bool animated)
		{
			selectedRows [component] = row;
			SetNeedsLayout ();
		}

		public int SelectedRowInComponent (int component)
		{
			int row;
			return selectedRows.TryGetValue (component, out row) ? row : 0;
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (320, 216);
		}

		// Each component takes an equal column; its selected row sits in the middle with the rows before and after it.
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			foreach (var view in rowViews)
				view.RemoveFromSuperview ();
			rowViews.Clear ();
			var components = NumberOfComponents;
			if (components == 0)
				return;
			var bounds = Bounds;
			// Columns are equal and rows are 32 points high here, whereas UIKit asks the delegate
			// for each component's width and for the row height when it implements those methods.
			var width = bounds.Width / components;
			var middle = (bounds.Height - RowHeight) / 2;
			for (int c = 0; c < components; c++) {
				var rows = model.GetRowsInComponent (this, c);
				var selected = SelectedRowInComponent (c);
				for (int r = 0; r < rows; r++) {
					var y = middle + (r - selected) * RowHeight;
					if (y + RowHeight <= 0 || y >= bounds.Height)
						continue;
					var label = new UILabel {
						Text = model.GetTitle (this, r, c),
						Font = UIFont.SystemFontOfSize (r == selected ? 21 : 18),
						TextColor = r == selected ? UIColor.Black : UIColor.Gray,
						TextAlignment = UITextAlignment.Center,
						Frame = new RectangleF (c * width, y, width, RowHeight)
					};
					AddSubview (label);
					rowViews.Add (label);
				}
			}
		}
	}

	public class UIPickerViewModel : NSObject
	{
		public UIPickerViewModel ()
		{
		}

		public UIPickerViewModel (IntPtr handle) : base (handle)
		{
		}

		public virtual int GetComponentCount (UIPickerView pickerView)
		{
			return 0;
		}

		public virtual int GetRowsInComponent (UIPickerView pickerView, int component)
		{
			return 0;
		}

		public virtual string GetTitle (UIPickerView pickerView, int row, int component)
		{
			return null;
		}
	}
}
