// Stand-in for the iOS binding's ObjCRuntime.INativeObject: anything that has a native handle.
using System;

namespace MonoTouch.ObjCRuntime
{
	public interface INativeObject
	{
		IntPtr Handle { get; }
	}
}
