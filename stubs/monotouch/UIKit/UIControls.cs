// Stand-in for the iOS UIKit binding: the small controls (switch, slider, stepper, page control, date picker), plain state with UIKit's sizes.
using System;
using System.Drawing;
using MonoTouch.Foundation;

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

		public bool On { get; set; }

		public UIColor OnTintColor { get; set; }

		public UIColor ThumbTintColor { get; set; }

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

		public UISlider (RectangleF frame) : base (frame)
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

		public UIColor ThumbTintColor { get; set; }

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (NoIntrinsicMetric, 31);
		}
	}

	public class UIStepper : UIControl
	{
		double maximumValue = 100;
		double stepValue = 1;

		public UIStepper ()
		{
		}

		public UIStepper (IntPtr handle) : base (handle)
		{
		}

		public UIStepper (RectangleF frame) : base (frame)
		{
		}

		public double Value { get; set; }

		public double MinimumValue { get; set; }

		public double MaximumValue {
			get { return maximumValue; }
			set { maximumValue = value; }
		}

		public double StepValue {
			get { return stepValue; }
			set { stepValue = value; }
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

		public UIPageControl (RectangleF frame) : base (frame)
		{
		}

		public int CurrentPage { get; set; }

		public int Pages { get; set; }

		public bool HidesForSinglePage { get; set; }

		public UIColor PageIndicatorTintColor { get; set; }

		public UIColor CurrentPageIndicatorTintColor { get; set; }

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (Pages * 16, 37);
		}
	}

	public class UIDatePicker : UIControl
	{
		int minuteInterval = 1;

		public UIDatePicker ()
		{
		}

		public UIDatePicker (IntPtr handle) : base (handle)
		{
		}

		public UIDatePicker (RectangleF frame) : base (frame)
		{
		}

		public UIDatePickerMode Mode { get; set; }

		public NSDate Date { get; set; }

		public int MinuteInterval {
			get { return minuteInterval; }
			set { minuteInterval = value; }
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (320, 216);
		}
	}
}
