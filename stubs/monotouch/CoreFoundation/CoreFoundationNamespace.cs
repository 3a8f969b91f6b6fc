// Stand-in for the iOS CoreFoundation binding: nothing of it is used, the namespace only has to exist for the code's using directive.
namespace MonoTouch.CoreFoundation
{
	static class CoreFoundationNamespace
	{
	}
}
