/*
 * Model types for UIKit controls and two gesture recognizers; apart from the date picker's flag,
 * each reads everything through its base class.
 */
namespace MonoTouch.Design
{
	public class ProxiedStackView : ProxiedView
	{
	}

	public class ProxiedSegmentedControl : ProxiedView
	{
	}

	public class ProxiedSearchBar : ProxiedView
	{
	}

	public class ProxiedTextView : ProxiedView
	{
	}

	public class ProxiedButton : ProxiedView
	{
	}

	public class ProxiedActivityIndicatorView : ProxiedView
	{
	}

	public class ProxiedDatePicker : ProxiedView
	{
		public bool DontUseCurrentDate { get; set; }
	}

	/// <summary>
	/// Gesture recognizers derive from ProxiedUiKitObject, not ProxiedView, so they have no
	/// subviews, constraints or frames.
	/// </summary>
	public class ProxiedTapGestureRecognizer : ProxiedUiKitObject
	{
	}

	public class ProxiedLongPressGestureRecognizer : ProxiedUiKitObject
	{
	}
}
