// Stand-in for the iOS binding's Foundation enums, with Foundation's values.

namespace MonoTouch.Foundation
{
	public enum NSDateFormatterStyle
	{
		None = 0,
		Short = 1,
		Medium = 2,
		Long = 3,
		Full = 4,
	}
}
