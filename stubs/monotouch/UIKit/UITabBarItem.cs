// Stand-in for the iOS UIKit binding: UITabBarItem.
using System;
using System.Text;

namespace MonoTouch.UIKit
{
	public class UITabBarItem : UIBarItem
	{
		public UITabBarItem ()
		{
		}

		public UITabBarItem (IntPtr handle) : base (handle)
		{
		}

		// A system item is titled with its name in words, e.g. "Top Rated".
		public UITabBarItem (UITabBarSystemItem systemItem, int tag)
		{
			var name = systemItem.ToString ();
			var title = new StringBuilder ();
			foreach (var c in name) {
				if (char.IsUpper (c) && title.Length > 0)
					title.Append (' ');
				title.Append (c);
			}
			Title = title.ToString ();
			Tag = tag;
		}

		internal override float FontSize {
			get { return 10; }
		}
	}
}
