using System;

namespace MonoTouch.Design
{
	/// <summary>
	/// The device family a document targets (its targetRuntime).
	/// </summary>
	public enum DeviceFamily
	{
		iPhone,
		iPad,
		AppleTV,
		WatchOS,
	}

	/// <summary>
	/// Constraint attributes as documents name them; NoAttribute for a constraint with no second
	/// attribute.
	/// </summary>
	public enum LayoutAttribute
	{
		NoAttribute,
		Left,
		Right,
		Top,
		Bottom,
		Leading,
		Trailing,
		Width,
		Height,
		CenterX,
		CenterY,
		Baseline,
		FirstBaseline,
		LeftMargin,
		RightMargin,
		TopMargin,
		BottomMargin,
		LeadingMargin,
		TrailingMargin,
		CenterXWithinMargins,
		CenterYWithinMargins,
	}

	/// <summary>
	/// The layout variables of a view that constraints leave ambiguous.
	/// </summary>
	[Flags]
	public enum ConstraintTypeFlags
	{
		None = 0,
		Left = 1,
		Top = 2,
		Width = 4,
		Height = 8,
	}

	/// <summary>
	/// The kind of a watch interface controller; its lower-case name is the plist suffix.
	/// </summary>
	public enum WKControllerType
	{
		None,
		Glance,
		Notification,
	}
}
