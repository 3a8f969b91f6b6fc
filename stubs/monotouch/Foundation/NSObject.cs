// Stand-in for the iOS binding's Foundation.NSObject: a managed object bound to a handle of the managed Objective-C runtime.
using System;
using System.Drawing;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.Foundation
{
	[Register ("NSObject")]
	public partial class NSObject : INativeObject, IDisposable
	{
		IntPtr handle;

		public NSObject ()
		{
			handle = Runtime.Bind (this, IntPtr.Zero);
		}

		// Binds this object to a handle made by alloc (a zero handle gets a fresh one).
		public NSObject (IntPtr handle)
		{
			this.handle = Runtime.Bind (this, handle);
		}

		public IntPtr Handle {
			get { return handle; }
		}

		public Class Class {
			get {
				var cls = Runtime.ClassOfObject (handle);
				return new Class (cls == null ? IntPtr.Zero : cls.Handle);
			}
		}

		[Export ("description")]
		public virtual string Description {
			get {
				var cls = Runtime.ClassOfObject (handle);
				return string.Format ("<{0}: 0x{1:x}>", cls == null ? GetType ().Name : cls.Name, handle.ToInt64 ());
			}
		}

		public override string ToString ()
		{
			return Description;
		}

		[Export ("awakeFromNib")]
		public virtual void AwakeFromNib ()
		{
		}

		[Export ("isEqual:")]
		public virtual bool IsEqual (NSObject anObject)
		{
			return anObject != null && anObject.Handle == handle;
		}

		[Export ("hash")]
		public virtual uint GetNativeHash ()
		{
			return (uint) handle.ToInt64 ();
		}

		// Boxes a managed value: NSObjects as they are, strings as NSString, numbers and booleans as NSNumber, sizes as NSValue.
		public static NSObject FromObject (object obj)
		{
			if (obj == null || obj is NSObject)
				return (NSObject) obj;
			if (obj is string)
				return new NSString ((string) obj);
			if (obj is bool)
				return NSNumber.FromBoolean ((bool) obj);
			if (obj is Enum)
				return NSNumber.FromDouble (Convert.ToInt64 (obj));
			if (obj is SizeF)
				return NSValue.FromCGSize ((SizeF) obj);
			var code = Type.GetTypeCode (obj.GetType ());
			if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
				return NSNumber.FromDouble (Convert.ToDouble (obj));
			throw new ArgumentException (string.Format ("Can not box a {0} into an NSObject", obj.GetType ()));
		}

		public void InvokeOnMainThread (Action action)
		{
			MainLoop.Invoke (action);
		}

		~NSObject ()
		{
			Dispose (false);
		}

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		// Drops the handle from the runtime; overrides free their own resources and call this.
		protected virtual void Dispose (bool disposing)
		{
			Runtime.Unregister (handle);
		}
	}
}
