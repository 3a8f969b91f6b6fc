/*
 * Asks a native framework to build a view hierarchy from an interface plist, and adds dictionary
 * helpers for turning image names into images and for setting absent keys.
 */
using System;
using System.Runtime.InteropServices;

using MonoTouch.ObjCRuntime;
using MonoTouch.Foundation;

namespace MonoTouch.Design
{
	public class SPViewHierarchy
	{
		/// <summary>
		/// Managed code passes only the plist, its file name and the root id; the other arguments
		/// keep their zero defaults.
		/// </summary>
		[DllImport (NativeExtensions.SockPuppetGizmoFramework, EntryPoint="SPGenerateViewHierarchyFromPlist")]
		static extern IntPtr SPGenerateViewHierarchyFromPlist (IntPtr plist, IntPtr plistFileName, IntPtr unknown1 = default (IntPtr), IntPtr rootViewControllerId = default (IntPtr), IntPtr unknown2 = default (IntPtr), long deviceVariant = 0);

		public static readonly NSString RootKey = new NSString("root");
		public static readonly NSString RootViewKey = new NSString("ROOT_VIEW");
		public static readonly NSString RootControllerKey = new NSString("ROOT_CONTROLLER");
		public static readonly NSString StatusBarKey = new NSString("STATUS_BAR");

		public static NSDictionary FromPlist (NSDictionary plist, WKControllerType controllerType)
		{
			NSObject root;
			// The 'root' value is required because it is handed to the native call as the root
			// view controller id.
			if(!plist.TryGetValue(RootKey, out root))
				throw new ArgumentException("plist expected to contain 'root' key");

			// None gives "Interface.plist"; any other controller type adds a hyphen and its
			// lowercase name, as in "Interface-<name>.plist".
			string suffix = "";
			if(controllerType != WKControllerType.None)
				suffix = "-" + controllerType.ToString().ToLowerInvariant();

			var plistFileName = new NSString("Interface" + suffix + ".plist");

			IntPtr ptr = SPGenerateViewHierarchyFromPlist (plist.Handle, plistFileName.Handle, rootViewControllerId: root.Handle);
			return Runtime.GetNSObject<NSDictionary> (ptr);
		}
	}

	public static class NSDictionaryExtensions {
		public static void TryConvertImage(this NSMutableDictionary self, string key, Func<NSString, MonoTouch.UIKit.UIImage> converter)
		{
			var nskey = (NSString) key;
			MonoTouch.UIKit.UIImage image = null;

			// The cast throws if the stored value isn't an NSString; a missing name or a null from
			// the converter removes the key, otherwise the image replaces the name.
			var imageName = (NSString) self [nskey];
			if(imageName != null)
				image = converter(imageName);

			if(image == null)
				self.Remove(nskey);
			else
				self[nskey] = image;
		}

		public static void TrySetValue(this NSDictionary self, string key, NSObject value)
		{
			var nskey = (NSString) key;
			// Existing entries are never overwritten; the value is stored only when the key is
			// absent.
			if(!self.ContainsKey(nskey))
				self [nskey] = value;
		}

	}
}
