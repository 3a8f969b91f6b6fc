// Stand-in for the iOS UIKit binding: the layout guide protocol of view controllers.
using System;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.UIKit
{
	public interface IUILayoutSupport : INativeObject, IDisposable
	{
		float Length { get; }
	}
}
