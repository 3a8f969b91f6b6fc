// Stand-in for the iOS AVFoundation binding: the video gravity a player layer or controller is given.
namespace MonoTouch.AVFoundation
{
	public enum AVLayerVideoGravity
	{
		ResizeAspect, ResizeAspectFill, Resize,
	}
}
