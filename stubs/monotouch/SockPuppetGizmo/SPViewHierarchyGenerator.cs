// Stand-in for the watch simulator's SockPuppetGizmo framework: SPGenerateViewHierarchyFromPlist builds plain views from an interface plist.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using MonoTouch.UIKit;

namespace MonoTouch.SockPuppetGizmo
{
	/// <summary>
	/// A module initializer hands Generate to Runtime as its plist handler, so nothing here is
	/// called directly. Generate looks up the root's controller, throwing when it is missing, and
	/// sizes a column from the device variant. It then passes each item dictionary to Build, which
	/// picks a plain UIKit view by the item's type. Build recurses into button content, table rows
	/// and child items, and records each view it builds in the shared result dictionary before the
	/// column is laid out.
	/// </summary>
	static class SPViewHierarchyGenerator
	{
		const float StatusBarHeight = 19;

#pragma warning disable CA2255
		[ModuleInitializer]
#pragma warning restore CA2255
		internal static void Register ()
		{
			Runtime.SPGenerateViewHierarchyFromPlistHandler = Generate;
		}

		// Answers { ROOT_CONTROLLER, ROOT_VIEW, STATUS_BAR, and for each item NSValue (item plist) → its view }.
		static IntPtr Generate (IntPtr plistHandle, IntPtr fileNameHandle, IntPtr unknown1, IntPtr rootId, IntPtr unknown2, long deviceVariant)
		{
			var plist = Runtime.GetNSObject<NSDictionary> (plistHandle);
			var fileName = Runtime.GetNSObject (fileNameHandle);
			var controllers = plist ["controllers"] as NSDictionary;
			var controller = controllers == null ? null : controllers [Runtime.GetNSObject (rootId)] as NSDictionary;
			if (controller == null)
				throw new ArgumentException ("The plist has no controller for its root");

			var size = deviceVariant == 0 ? new SizeF (136, 170) : new SizeF (156, 195);
			var result = new NSMutableDictionary ();
			var column = new SPInterfaceColumn { Frame = new RectangleF (PointF.Empty, size), ScreenHeight = size.Height };
			column.Root = new SPInterfaceItem (column, controller);
			var items = controller ["items"] as NSArray;
			for (int i = 0; items != null && i < items.Count; i++)
				column.Root.Add (Build (items.GetItem<NSDictionary> (i), result));
			column.LayoutIfNeeded ();

			result ["ROOT_CONTROLLER"] = new UIViewController { View = column };
			result ["ROOT_VIEW"] = column;
			var notification = fileName != null && fileName.ToString ().Contains ("-notification");
			result ["STATUS_BAR"] = StatusBar (plist, size.Width, notification);
			return result.Handle;
		}

		// The time at the right; a notification's sash in its colour, with the app's name.
		static UIView StatusBar (NSDictionary plist, float width, bool notification)
		{
			var bar = new UIView (new RectangleF (0, 0, width, StatusBarHeight));
			var time = new UILabel (bar.Bounds) { Text = "10:09", TextAlignment = UITextAlignment.Right, TextColor = UIColor.LightGray, Font = UIFont.SystemFontOfSize (15) };
			bar.AddSubview (time);
			if (notification) {
				bar.BackgroundColor = plist ["color"] as UIColor ?? UIColor.DarkGray;
				var name = plist ["appName"];
				bar.AddSubview (new UILabel (new RectangleF (4, 0, width - 50, StatusBarHeight)) { Text = name == null ? null : name.ToString (), TextColor = UIColor.White, Font = UIFont.SystemFontOfSize (15) });
			}
			return bar;
		}

		static SPInterfaceItem Build (NSDictionary plist, NSMutableDictionary result)
		{
			var type = Text (plist, "type");
			var color = plist ["color"] as UIColor;
			SPInterfaceItem item;
			switch (type) {
			case "label":
			case "date":
			case "timer":
				var label = new UILabel { Text = LabelText (type, plist), TextColor = color ?? UIColor.White, Font = Font (plist) };
				label.Lines = (int) SPInterfaceItem.Number (plist, "numberOfLines", 1);
				item = new SPInterfaceItem (label, plist);
				break;
			case "button":
				var button = new UIButton { BackgroundColor = color ?? UIColor.FromWhiteAlpha (0.2f, 1), Font = Font (plist) };
				button.SetTitle (Text (plist, "title"), UIControlState.Normal);
				button.SetTitleColor (plist ["titleColor"] as UIColor ?? UIColor.White, UIControlState.Normal);
				button.Layer.CornerRadius = 6;
				item = new SPInterfaceItem (button, plist) { MinHeight = 38 };
				var content = plist ["content"] as NSDictionary;
				if (content != null)
					item.Add (Build (content, result));
				break;
			case "separator":
				item = new SPInterfaceItem (new UIView { BackgroundColor = color ?? UIColor.DarkGray }, plist) { DefaultHeight = 1 };
				break;
			case "switch":
				var row = new UIView ();
				row.AddSubview (new UILabel (new RectangleF (0, 0, 80, 38)) { Text = Text (plist, "title"), TextColor = UIColor.White, Font = UIFont.SystemFontOfSize (16) });
				var knob = new UISwitch (new RectangleF (86, 8, 40, 22)) { BackgroundColor = color ?? UIColor.Green };
				knob.Layer.CornerRadius = 11;
				row.AddSubview (knob);
				item = new SPInterfaceItem (row, plist) { DefaultHeight = 38 };
				break;
			case "slider":
				var slider = new UISlider { BackgroundColor = UIColor.FromWhiteAlpha (0.2f, 1) };
				slider.Layer.CornerRadius = 6;
				item = new SPInterfaceItem (slider, plist) { DefaultHeight = 38 };
				break;
			case "table":
				item = new SPInterfaceItem (new UIView (), plist);
				var rows = plist ["rows"] as NSDictionary;
				var keys = rows == null ? new NSObject [0] : rows.Keys.OrderBy (k => k.ToString ().Length).ToArray ();
				foreach (var key in keys) {
					var cell = new SPInterfaceItem (new PUICTableViewCell { BackgroundColor = UIColor.FromWhiteAlpha (0.15f, 1) }, null) { MinHeight = 40 };
					cell.View.Layer.CornerRadius = 6;
					cell.Add (Build ((NSDictionary) rows [key], result));
					item.Add (cell);
				}
				break;
			case "image":
			case "group":
			case "picker":
			case "activity":
				item = new SPInterfaceItem (new UIImageView { Image = plist ["image"] as UIImage, BackgroundColor = color }, plist);
				item.Horizontal = Text (plist, "layout") != "vertical";
				break;
			default:
				item = new SPInterfaceItem (new UIView { BackgroundColor = color ?? UIColor.DarkGray }, plist);
				break;
			}
			var children = plist ["items"] as NSArray;
			for (int i = 0; children != null && i < children.Count; i++)
				item.Add (Build (children.GetItem<NSDictionary> (i), result));
			result [NSValue.ValueFromNonretainedObject (plist)] = item.View;
			return item;
		}

		static string Text (NSDictionary plist, string key)
		{
			var value = plist [key];
			return value == null ? null : value.ToString ();
		}

		// A label's text; a date shows now in its format or styles, a timer its previewed interval.
		static string LabelText (string type, NSDictionary plist)
		{
			if (type == "timer") {
				var interval = TimeSpan.FromSeconds (SPInterfaceItem.Number (plist, "forcedTimeInterval", 0));
				var hours = ((int) SPInterfaceItem.Number (plist, "units", 0) & 0x20) != 0 || interval.TotalHours >= 1;
				return hours ? string.Format ("{0}:{1:D2}:{2:D2}", (int) interval.TotalHours, interval.Minutes, interval.Seconds) : string.Format ("{0:D2}:{1:D2}", interval.Minutes, interval.Seconds);
			}
			if (type == "date") {
				var format = Text (plist, "format");
				if (format == null) {
					float date = SPInterfaceItem.Number (plist, "date", 0), time = SPInterfaceItem.Number (plist, "time", 0);
					format = (date == 0 ? "" : date >= 3 ? "D " : "d ") + (time == 0 ? "" : time >= 2 ? "T" : "t");
					format = format.Trim ().Length == 0 ? "g" : format.Trim ();
				}
				return DateTime.Now.ToString (format, CultureInfo.InvariantCulture);
			}
			return Text (plist, "text");
		}

		// A point size or a text style name; a weight of semibold and up, or a headline, is bold.
		static UIFont Font (NSDictionary plist)
		{
			var style = plist ["fontSize"] as NSString;
			var size = style == null ? SPInterfaceItem.Number (plist, "fontSize", 16) : style.ToString ().StartsWith ("caption") || style.ToString () == "footnote" ? 13 : 16;
			if (Text (plist, "font") == ".systemItalic")
				return UIFont.ItalicSystemFontOfSize (size);
			return SPInterfaceItem.Number (plist, "fontWeight", 0) >= 20 || (style != null && style.ToString () == "headline") ? UIFont.BoldSystemFontOfSize (size) : UIFont.SystemFontOfSize (size);
		}
	}
}
