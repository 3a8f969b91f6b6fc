// Stand-in for the iOS binding's Foundation.NSData: bytes, with an unmanaged copy (Bytes) that lives as long as the NSData.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace MonoTouch.Foundation
{
	[Register ("NSData")]
	public class NSData : NSObject
	{
		byte [] data = new byte [0];
		IntPtr bytes;

		public NSData ()
		{
		}

		public NSData (IntPtr handle) : base (handle)
		{
		}

		[Export ("length")]
		public uint Length {
			get { return (uint) data.Length; }
		}

		[Export ("bytes")]
		public IntPtr Bytes {
			get {
				lock (data) {
					if (bytes == IntPtr.Zero && data.Length > 0) {
						// The unmanaged copy is made on the first read and freed on Dispose or
						// finalization, where a real NSData's bytes point into its own storage.
						bytes = Marshal.AllocHGlobal (data.Length);
						Marshal.Copy (data, 0, bytes, data.Length);
					}
					return bytes;
				}
			}
		}

		public byte [] ToArray ()
		{
			return (byte []) data.Clone ();
		}

		public static NSData FromArray (byte [] buffer)
		{
			var result = new NSData ();
			result.data = (byte []) buffer.Clone ();
			return result;
		}

		public static NSData FromStream (Stream stream)
		{
			using (var copy = new MemoryStream ()) {
				stream.CopyTo (copy);
				var result = new NSData ();
				result.data = copy.ToArray ();
				return result;
			}
		}

		public static NSData FromString (string s)
		{
			var result = new NSData ();
			result.data = Encoding.UTF8.GetBytes (s);
			return result;
		}

		protected override void Dispose (bool disposing)
		{
			lock (data) {
				if (bytes != IntPtr.Zero)
					Marshal.FreeHGlobal (bytes);
				bytes = IntPtr.Zero;
			}
			base.Dispose (disposing);
		}

		~NSData ()
		{
			if (bytes != IntPtr.Zero)
				Marshal.FreeHGlobal (bytes);
		}
	}
}
