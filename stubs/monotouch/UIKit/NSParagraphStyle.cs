// Stand-in for the iOS UIKit binding: the text attribute objects (paragraph style, tab stops, shadow) as plain state.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// These are plain stored values with no layout effect, and the immutable NSParagraphStyle's
	/// properties are settable here, unlike in UIKit.
	/// </summary>
	public class NSParagraphStyle : NSObject
	{
		public NSParagraphStyle ()
		{
		}

		public NSParagraphStyle (IntPtr handle) : base (handle)
		{
		}

		public UILineBreakMode LineBreakMode { get; set; }

		public NSTextTab [] TabStops { get; set; }
	}

	public class NSMutableParagraphStyle : NSParagraphStyle
	{
		public NSMutableParagraphStyle ()
		{
		}

		public NSMutableParagraphStyle (IntPtr handle) : base (handle)
		{
		}
	}

	public class NSTextTab : NSObject
	{
		public NSTextTab ()
		{
		}

		public NSTextTab (IntPtr handle) : base (handle)
		{
		}

		public NSTextTab (UITextAlignment alignment, float location, NSDictionary options)
		{
			Alignment = alignment;
			Location = location;
			Options = options;
		}

		public UITextAlignment Alignment { get; private set; }

		public float Location { get; private set; }

		public NSDictionary Options { get; private set; }
	}

	public class NSShadow : NSObject
	{
		public NSShadow ()
		{
		}

		public NSShadow (IntPtr handle) : base (handle)
		{
		}

		public SizeF ShadowOffset { get; set; }

		public UIColor ShadowColor { get; set; }
	}
}
