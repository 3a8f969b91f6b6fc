// Stand-in for the iOS binding's Foundation.NSNumber: a boxed number or boolean.
using System;
using System.Globalization;

namespace MonoTouch.Foundation
{
	[Register ("NSNumber")]
	public class NSNumber : NSValue
	{
		/// <summary>
		/// Every value is kept as a double, so integers beyond 2^53 lose precision, unlike a real
		/// NSNumber, which keeps the integer it was given.
		/// </summary>
		double value;

		public NSNumber ()
		{
		}

		public NSNumber (IntPtr handle) : base (handle)
		{
		}

		public float FloatValue {
			get { return (float) value; }
		}

		public override string Description {
			get { return value.ToString (CultureInfo.InvariantCulture); }
		}

		public override bool IsEqual (NSObject anObject)
		{
			var other = anObject as NSNumber;
			return other != null && other.value == value;
		}

		public override uint GetNativeHash ()
		{
			return (uint) value.GetHashCode ();
		}

		public static NSNumber FromDouble (double value)
		{
			var number = new NSNumber ();
			number.value = value;
			return number;
		}

		public static NSNumber FromBoolean (bool value)
		{
			return FromDouble (value ? 1 : 0);
		}

		public static NSNumber FromFloat (float value)
		{
			return FromDouble (value);
		}

		public static NSNumber FromInt32 (int value)
		{
			return FromDouble (value);
		}

		public static implicit operator NSNumber (int value)
		{
			return FromInt32 (value);
		}
	}
}
