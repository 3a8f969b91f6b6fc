// Stand-in for the iOS UIKit binding: the UIKit enums, named as the layout documents write them and valued as UIKit's.
using System;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Aliases share one value as they do in UIKit, such as RoundedRect and System, Top and
	/// Leading, and LastBaseline and Baseline; the flag enums combine with bitwise or.
	/// </summary>
	[Flags]
	public enum UIViewAutoresizing
	{
		None = 0,
		FlexibleLeftMargin = 1,
		FlexibleWidth = 2,
		FlexibleRightMargin = 4,
		FlexibleTopMargin = 8,
		FlexibleHeight = 16,
		FlexibleBottomMargin = 32,
	}

	public enum UIViewContentMode
	{
		ScaleToFill, ScaleAspectFit, ScaleAspectFill, Redraw, Center, Top, Bottom, Left, Right,
		TopLeft, TopRight, BottomLeft, BottomRight,
	}

	[Flags]
	public enum UIRectEdge
	{
		None = 0, Top = 1, Left = 2, Bottom = 4, Right = 8, All = 15,
	}

	[Flags]
	public enum UIControlState
	{
		Normal = 0, Highlighted = 1, Disabled = 2, Selected = 4,
	}

	public enum UIControlContentHorizontalAlignment
	{
		Center, Left, Right, Fill,
	}

	public enum UIControlContentVerticalAlignment
	{
		Center, Top, Bottom, Fill,
	}

	// BlackTranslucent aliases LightContent in UIKit; here it has a value of its own so that each name round-trips.
	public enum UIStatusBarStyle
	{
		Default = 0, LightContent = 1, BlackOpaque = 2, BlackTranslucent = 3,
	}

	public enum UIKeyboardType
	{
		Default, ASCIICapable, NumbersAndPunctuation, Url, NumberPad, PhonePad, NamePhonePad, EmailAddress,
		DecimalPad, Twitter, WebSearch,
	}

	public enum UITextAutocapitalizationType
	{
		None, Words, Sentences, AllCharacters,
	}

	public enum UITextAlignment
	{
		Left, Center, Right, Justified, Natural,
	}

	public enum UILineBreakMode
	{
		WordWrap, CharacterWrap, Clip, HeadTruncation, TailTruncation, MiddleTruncation,
	}

	public enum UIBaselineAdjustment
	{
		AlignBaselines, AlignCenters, None,
	}

	[Flags]
	public enum UIDataDetectorType
	{
		/// <summary>
		/// All is 15 here, the four flags above together, while UIKit's All sets every bit.
		/// </summary>
		None = 0, PhoneNumber = 1, Link = 2, Address = 4, CalendarEvent = 8, All = 15,
	}

	public enum UIButtonType
	{
		Custom = 0, System = 1, RoundedRect = 1, DetailDisclosure = 2, InfoLight = 3, InfoDark = 4, ContactAdd = 5,
	}

	public enum UIBarButtonSystemItem
	{
		Done, Cancel, Edit, Save, Add, FlexibleSpace, FixedSpace, Compose, Reply, Action, Organize, Bookmarks,
		Search, Refresh, Stop, Camera, Trash, Play, Pause, Rewind, FastForward, Undo, Redo, PageCurl,
	}

	public enum UIBarButtonItemStyle
	{
		Plain, Bordered, Done,
	}

	public enum UITabBarSystemItem
	{
		More, Favorites, Featured, TopRated, Recents, Contacts, History, Bookmarks, Search, Downloads,
		MostRecent, MostViewed,
	}

	public enum UITableViewStyle
	{
		Plain, Grouped,
	}

	public enum UITableViewCellStyle
	{
		Default, Value1, Value2, Subtitle,
	}

	public enum UITableViewCellSeparatorStyle
	{
		None, SingleLine, SingleLineEtched,
	}

	public enum UITableViewCellAccessory
	{
		None, DisclosureIndicator, DetailDisclosureButton, Checkmark, DetailButton,
	}

	public enum UITableViewCellSelectionStyle
	{
		None, Blue, Gray, Default,
	}

	public enum UIBlurEffectStyle
	{
		ExtraLight, Light, Dark,
	}

	public enum UIPageViewControllerTransitionStyle
	{
		PageCurl, Scroll,
	}

	public enum UIPageViewControllerNavigationOrientation
	{
		Horizontal, Vertical,
	}

	public enum UIPageViewControllerSpineLocation
	{
		None, Min, Mid, Max,
	}

	public enum UIPageViewControllerNavigationDirection
	{
		Forward, Reverse,
	}

	public enum UISplitViewControllerDisplayMode
	{
		Automatic, PrimaryHidden, AllVisible, PrimaryOverlay,
	}

	public enum UICollectionViewScrollDirection
	{
		Vertical, Horizontal,
	}

	public enum UICollectionElementKindSection
	{
		Header, Footer,
	}

	public enum UIDatePickerMode
	{
		Time, Date, DateAndTime, CountDownTimer,
	}

	public enum UIInterfaceOrientation
	{
		Unknown, Portrait, PortraitUpsideDown, LandscapeRight, LandscapeLeft,
	}

	public enum UIDeviceOrientation
	{
		Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown,
	}

	public enum UIUserInterfaceIdiom
	{
		Unspecified = -1, Phone = 0, Pad = 1, TV = 2,
	}

	public enum UILayoutConstraintAxis
	{
		Horizontal, Vertical,
	}

	public enum UIStackViewDistribution
	{
		Fill, FillEqually, FillProportionally, EqualSpacing, EqualCentering,
	}

	public enum UIStackViewAlignment
	{
		Fill, Leading, Top = Leading, FirstBaseline, Center, Trailing, Bottom = Trailing, LastBaseline,
	}

	public enum UIActivityIndicatorViewStyle
	{
		WhiteLarge, White, Gray,
	}

	public enum UISegmentedControlStyle
	{
		Plain, Bordered, Bar, Bezeled,
	}

	public enum NSLayoutAttribute
	{
		NoAttribute = 0, Left, Right, Top, Bottom, Leading, Trailing, Width, Height, CenterX, CenterY,
		Baseline, LastBaseline = Baseline, FirstBaseline, LeftMargin, RightMargin, TopMargin, BottomMargin,
		LeadingMargin, TrailingMargin, CenterXWithinMargins, CenterYWithinMargins,
	}

	public enum NSLayoutRelation
	{
		LessThanOrEqual = -1, Equal = 0, GreaterThanOrEqual = 1,
	}
}
