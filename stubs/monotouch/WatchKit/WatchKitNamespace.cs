// Stand-in for the WatchKit binding: nothing of it is used, the namespace only has to exist for the code's using directive.
namespace MonoTouch.WatchKit
{
	static class WatchKitNamespace
	{
	}
}
