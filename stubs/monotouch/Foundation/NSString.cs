// Stand-in for the iOS binding's Foundation.NSString: an immutable string object with value equality.
using System;

namespace MonoTouch.Foundation
{
	[Register ("NSString")]
	public partial class NSString : NSObject
	{
		string value = "";

		public NSString ()
		{
		}

		public NSString (IntPtr handle) : base (handle)
		{
		}

		public NSString (string str)
		{
			if (str == null)
				throw new ArgumentNullException ("str");
			value = str;
		}

		public override string Description {
			get { return value; }
		}

		public override bool IsEqual (NSObject anObject)
		{
			var other = anObject as NSString;
			return other != null && other.value == value;
		}

		public override uint GetNativeHash ()
		{
			// The hash is .NET's string hash, not the number Foundation's hash gives, though
			// strings equal under IsEqual still share it.
			return (uint) value.GetHashCode ();
		}

		public override bool Equals (object obj)
		{
			return IsEqual (obj as NSObject);
		}

		public override int GetHashCode ()
		{
			return value.GetHashCode ();
		}

		public static bool operator == (NSString a, NSString b)
		{
			if (object.ReferenceEquals (a, null))
				return object.ReferenceEquals (b, null);
			return !object.ReferenceEquals (b, null) && a.value == b.value;
		}

		public static bool operator != (NSString a, NSString b)
		{
			return !(a == b);
		}

		public static explicit operator NSString (string str)
		{
			return str == null ? null : new NSString (str);
		}

		public static implicit operator string (NSString str)
		{
			return str == null ? null : str.value;
		}
	}
}
