/*
 * A parse context for WatchKit interfaces that holds the parent's XML object, a model object and a
 * property-list dictionary for the item. A map from native handles to proxied objects is shared by
 * a context and every WKParseContext made from it. Image lookups go to the session controller's
 * image resources.
 */
using System;
using MonoTouch.UIKit;
using MonoTouch.WatchKit;
using MonoTouch.ObjCRuntime;
using MonoTouch.Foundation;
using System.Xml.Linq;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Xamarin.Designer;
using MonoTouch.AVFoundation;

namespace MonoTouch.Design
{
	public class WKParseContext : ParseContext {
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		Dictionary<IntPtr, ProxiedUiKitObject> nativeViewMap;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		NSMutableDictionary itemPlist;

		public WKParseContext (ParseContext parent)
		: base (parent, parent.XObject)
		{
			var wkcontext = parent as WKParseContext;
			// Child contexts of a WKParseContext reuse the parent's map rather than copying it, so
			// an entry added in any of them is seen by all. Any other parent starts a new map.
			this.NativeViewMap = wkcontext != null ? wkcontext.NativeViewMap : new Dictionary <IntPtr, ProxiedUiKitObject> ();
		}

		public Dictionary<IntPtr, ProxiedUiKitObject> NativeViewMap {
			get { return nativeViewMap; }
			set { this.nativeViewMap = value; }
		}

		public NSMutableDictionary ItemPlist {
			get { return itemPlist; }
			set { this.itemPlist = value; }
		}

		public static WKParseContext Create (ParseContext parent, ProxiedUiKitObject model, NSMutableDictionary itemPlist = null)
		{
			var ctx = new WKParseContext (parent);
			ctx.ModelObject = model;
			// A new dictionary is made when none is passed, so ItemPlist is never null after
			// Create.
			ctx.ItemPlist = itemPlist ?? new NSMutableDictionary ();
			// Keys the model by the plist's native handle, so it can be found again from that
			// dictionary; a second Create with the same plist replaces the entry.
			ctx.NativeViewMap [ctx.ItemPlist.Handle] = model;
			return ctx;
		}

		public UIImage GetImage (NSString imageName)
		{
			return GetImage ((string) imageName);
		}

		public UIImage GetImage (string imageName)
		{
			// Controller must be a SessionController, or the cast throws.
			return ((Server.SessionController) Controller).ImageResources.GetImage (imageName);
		}
	}

}
