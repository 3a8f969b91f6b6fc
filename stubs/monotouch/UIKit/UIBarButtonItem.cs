// Stand-in for the iOS UIKit binding: UIBarButtonItem, a toolbar or navigation bar item.
using System;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Non-space system items get a text title ("+" or the enum's name) instead of UIKit's system
	/// glyphs.
	/// </summary>
	public class UIBarButtonItem : UIBarItem
	{
		UIView customView;
		bool isSystemItem;
		UIBarButtonSystemItem systemItem;

		public UIBarButtonItem ()
		{
		}

		public UIBarButtonItem (IntPtr handle) : base (handle)
		{
		}

		public UIBarButtonItem (UIBarButtonSystemItem systemItem)
		{
			isSystemItem = true;
			this.systemItem = systemItem;
			if (systemItem == UIBarButtonSystemItem.Add)
				Title = "+";
			else if (systemItem != UIBarButtonSystemItem.FixedSpace && systemItem != UIBarButtonSystemItem.FlexibleSpace)
				Title = systemItem.ToString ();
		}

		public UIView CustomView {
			get { return customView; }
			set { customView = value; }
		}

		public float Width { get; set; }

		public UIBarButtonItemStyle Style { get; set; }

		internal bool IsFlexibleSpace {
			get { return isSystemItem && systemItem == UIBarButtonSystemItem.FlexibleSpace; }
		}

		internal bool IsFixedSpace {
			get { return isSystemItem && systemItem == UIBarButtonSystemItem.FixedSpace; }
		}

		public override UIView ItemView ()
		{
			return customView ?? base.ItemView ();
		}
	}
}
