// Stand-in for the iOS UIKit binding: the small controls (switch, slider, stepper, page control, date picker), plain state with UIKit's sizes.
using System;
using System.Drawing;

namespace MonoTouch.UIKit
{
	public class UISwitch : UIControl
	{
		public UISwitch ()
		{
		}

		public UISwitch (IntPtr handle) : base (handle)
		{
		}

		public UISwitch (RectangleF frame) : base (frame)
		{
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (51, 31);
		}
	}

	public class UISlider : UIControl
	{
		float value;
		float maxValue = 1;

		public UISlider ()
		{
		}

		public UISlider (IntPtr handle) : base (handle)
		{
		}

		public float MinValue { get; set; }

		public float MaxValue {
			get { return maxValue; }
			set { maxValue = value; }
		}

		// The value is read within the range, whatever order the value and the range were set in.
		public float Value {
			get { return Math.Max (MinValue, Math.Min (maxValue, value)); }
			set { this.value = value; }
		}

		public UIImage MinValueImage { get; set; }

		public UIImage MaxValueImage { get; set; }

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (NoIntrinsicMetric, 31);
		}
	}

	public class UIStepper : UIControl
	{
		public UIStepper ()
		{
		}

		public UIStepper (IntPtr handle) : base (handle)
		{
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (94, 29);
		}
	}

	public class UIPageControl : UIControl
	{
		public UIPageControl ()
		{
		}

		public UIPageControl (IntPtr handle) : base (handle)
		{
		}

		public int CurrentPage { get; set; }

		public int Pages { get; set; }

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (Pages * 16, 37);
		}
	}

	public class UIDatePicker : UIControl
	{
		public UIDatePicker ()
		{
		}

		public UIDatePicker (IntPtr handle) : base (handle)
		{
		}

		public UIDatePickerMode Mode { get; set; }

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (320, 216);
		}
	}
}
