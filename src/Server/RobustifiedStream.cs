/*
 * Seeking and length are refused, so callers can only read forward and write. One broken flag
 * links writes and flushes: the first failure sets it, and every later write or flush then returns
 * without output. A serializer producing a long response therefore finishes without an exception
 * after the client has gone.
 */
using System;
using System.IO;

namespace MonoTouch.Design.Server
{
	/// <summary>
	/// Wraps an HTTP stream: a read fills the buffer until the count or the end of the stream, and a
	/// client that has gone away makes writes and the close log instead of throwing.
	/// </summary>
	public class RobustifiedStream : Stream
	{
		Stream inner;
		/// <summary>
		/// Set by the first failed write or flush and never cleared, so the remaining output is
		/// dropped.
		/// </summary>
		bool broken;

		public RobustifiedStream (Stream inner)
		{
			this.inner = inner;
		}

		public override bool CanRead {
			get { return inner.CanRead; }
		}

		public override bool CanSeek {
			get { return false; }
		}

		public override bool CanWrite {
			get { return inner.CanWrite; }
		}

		public override long Length {
			get { throw new NotSupportedException (); }
		}

		public override long Position {
			get { throw new NotSupportedException (); }
			set { throw new NotSupportedException (); }
		}

		public override int Read (byte[] buffer, int offset, int count)
		{
			int total = 0;
			// A short read from the inner stream is retried. For example, a count of 100 answered
			// with 60 and then 40 returns 100, while 60 and then 0 returns 60.
			while (total < count) {
				int read = inner.Read (buffer, offset + total, count - total);
				if (read == 0)
					break;
				total += read;
			}
			return total;
		}

		public override void Write (byte[] buffer, int offset, int count)
		{
			if (broken)
				return;
			try {
				inner.Write (buffer, offset, count);
			} catch (Exception e) {
				broken = true;
				LoggingService.LogWarning ("The client went away while the response was written: {0}", e.Message);
			}
		}

		public override void Flush ()
		{
			if (broken)
				return;
			try {
				inner.Flush ();
			} catch (Exception e) {
				broken = true;
				LoggingService.LogWarning ("The client went away while the response was flushed: {0}", e.Message);
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				// A failure when disposing the inner stream is logged, not thrown, and the base
				// dispose still runs afterwards.
				try {
					inner.Dispose ();
				} catch (Exception e) {
					LoggingService.LogWarning ("The client went away before the stream was closed: {0}", e.Message);
				}
			}
			base.Dispose (disposing);
		}

		public override long Seek (long offset, SeekOrigin origin)
		{
			throw new NotSupportedException ();
		}

		public override void SetLength (long value)
		{
			throw new NotSupportedException ();
		}
	}
}
