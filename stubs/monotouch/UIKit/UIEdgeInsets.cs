// Stand-in for the iOS UIKit binding: the UIEdgeInsets and UIOffset value types.

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Plain value types; ToString writes top, left, bottom, right in braces.
	/// </summary>
	public struct UIEdgeInsets
	{
		public static readonly UIEdgeInsets Zero = new UIEdgeInsets ();

		public float Top;
		public float Left;
		public float Bottom;
		public float Right;

		public UIEdgeInsets (float top, float left, float bottom, float right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}

		public override string ToString ()
		{
			return string.Format ("{{{0}, {1}, {2}, {3}}}", Top, Left, Bottom, Right);
		}
	}

	public struct UIOffset
	{
		public float Horizontal;
		public float Vertical;

		public UIOffset (float horizontal, float vertical)
		{
			Horizontal = horizontal;
			Vertical = vertical;
		}
	}
}
