/*
 * Keeps a table of named images that UIKit image loading is redirected to. The static constructor
 * replaces three UIImage class loaders and initWithContentsOfFile: with one loader. That loader
 * looks the requested name up in the instance set by SetCurrent and falls back to the original
 * implementation when nothing is registered. Images enter the table from decoded embedded
 * resources (RegisterAssembly), drawn placeholders (RegisterResource) or SetImage, which also
 * fills the reverse map behind TryGetName. Static helpers draw the placeholder images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text.RegularExpressions;

using MonoTouch;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using MonoTouch.UIKit;

namespace MonoTouch.Design.Server
{
	public class ImageResourceManager
	{
		/// <summary>
		/// Name-to-image table read by GetImage; SetImage replaces an entry, RegisterResource never
		/// does.
		/// </summary>
		Dictionary<string, UIImage> imageResources = new Dictionary<string, UIImage> ();
		/// <summary>
		/// Image-to-name map for TryGetName; replacing an image under a name leaves the old image's
		/// entry in place.
		/// </summary>
		Dictionary<UIImage, string> reverseImageResources = new Dictionary<UIImage, string> ();

		const string ASM_RESOURCE_PREFIX = "__monotouch_content_";

		/// <summary>
		/// When true, GetImage hands out a new UIImage over the same CGImage instead of the stored
		/// object.
		/// </summary>
		public bool DuplicateImages { get; set; }

		/// <summary>
		/// Runs once per process, and the swizzling is global, so every later load through these
		/// four selectors passes through SwizzledImageLoader whichever instance exists.
		/// </summary>
		static ImageResourceManager ()
		{
			defaultPlaceholder = DrawPlaceholder (new SizeF (150, 150));

			var imageClass = new MonoTouch.ObjCRuntime.Class ("UIImage");
			NativeExtensions.SwizzleClassMethod (imageClass, Selector.GetHandle ("fromBundle:"), SwizzledImageLoader);
			NativeExtensions.SwizzleClassMethod (imageClass, Selector.GetHandle ("imageNamed:"), SwizzledImageLoader);
			NativeExtensions.SwizzleClassMethod (imageClass, Selector.GetHandle ("imageWithContentsOfFile:"), SwizzledImageLoader);
			NativeExtensions.SwizzleInstanceMethod (imageClass, Selector.GetHandle ("initWithContentsOfFile:"), SwizzledImageLoader);
		}

		/// <summary>
		/// Converts the native name argument to a managed string and asks the current manager; a
		/// zero name skips the lookup and goes straight to the original.
		/// </summary>
		static IntPtr SwizzledImageLoader (IMP1 original, IntPtr id, IntPtr sel, IntPtr name)
		{
			UIImage img = null;
			if (name != IntPtr.Zero) {
				var ns = Runtime.GetNSObject (name);
				img = current.GetImage (ns.ToString ());
			}
			// An init consumes its receiver and returns a retained object, so the registered image
			// takes the receiver's place.
			if (img != null && sel == Selector.GetHandle ("initWithContentsOfFile:")) {
				// Releases the receiver of the init and retains the registered image, so the
				// caller owns the returned object as an init requires.
				Messaging.void_objc_msgSend (id, NativeExtensions.Selectors.release.Handle);
				Messaging.IntPtr_objc_msgSend (img.Handle, Selector.GetHandle ("retain"));
			}
			return img != null? img.Handle : original (id, sel, name);
		}
		
		static ReplacementMethod1 Swizzled1;
		static ReplacementMethod1 Swizzled2;
		static ReplacementMethod1 Swizzled3;
		static ReplacementMethod1 Swizzled4;
		
		public ImageResourceManager ()
		{
		}

		/// <summary>
		/// Shared by the static loader; the last SetCurrent call wins, and it must have run before
		/// a swizzled load with a non-zero name.
		/// </summary>
		static ImageResourceManager current;

		public void SetCurrent ()
		{
			current = this;
		}
		
		public void RegisterResource (string name, SizeF size)
		{
			// Adds a placeholder only for unknown names, so a real image set earlier is kept.
			if (!imageResources.ContainsKey (name))
				imageResources.Add (name, DrawPlaceholder (size));
		}

		public void RegisterAssembly (Assembly asm)
		{
			foreach (var name in asm.GetManifestResourceNames ()) {
				// Only resources carrying the prefix are bundle content; everything else in the
				// manifest is ignored, and so is content that is no image.
				if (!name.StartsWith (ASM_RESOURCE_PREFIX))
					continue;
				// Example: "foo_fbar__x.png" unescapes to "foo/bar_x.png".
				string imageName = UnescapeMangledResource (name.Substring (ASM_RESOURCE_PREFIX.Length));
				using (var stream = asm.GetManifestResourceStream (name)) {
					var image = stream.ToImage ();
					// Resources that don't decode to an image are skipped.
					if (image != null)
						SetImage (imageName, image);
				}
			}
		}

		public UIImage GetImage (string name)
		{
			UIImage val;
			// An exact name wins; otherwise "icon" also finds "icon.png".
			if (!imageResources.TryGetValue (name, out val))
				imageResources.TryGetValue (name + ".png", out val);
			return val != null && DuplicateImages? new UIImage (val.CGImage) : val;
		}

		public void SetImage (string name, UIImage value)
		{
			imageResources [name] = value;
			reverseImageResources [value] = name;
		}

		public bool TryGetName (UIImage image, out string name)
		{
			return reverseImageResources.TryGetValue (image, out name);
		}
		
		/// <summary>
		/// Converts an escaped name back to the original file path.
		/// </summary>
		static string UnescapeMangledResource (string mangled)
		{
			// Escapes: "__" to "_", "_f" to "/", "_b" to "\"; any other letter throws, and a
			// trailing lone "_" indexes past the end.
			var res = new StringBuilder (mangled.Length);
			for (int i = 0; i < mangled.Length; i++) {
				var c = mangled [i];
				if (c != '_') {
					res.Append (c);
					continue;
				}
				i++;
				char c1 = mangled [i];
				switch (c1) {
				case '_':
					res.Append ('_');
					break;
				case 'f':
					res.Append ('/');
					break;
				case 'b':
					res.Append ('\\');
					break;
				default:
					throw new Exception ("Unknown resource escape char '" + c1 + "'");
				}
			}
			return res.ToString ();
		}

		/// <summary>
		/// Default placeholder image.
		/// </summary>
		internal static UIImage defaultPlaceholder;

		/// <summary>
		/// Draw a mountain placeholder.
		/// </summary>
		public static UIImage DrawPlaceholder (SizeF size)
		{
			// Opaque context at scale 1, so pixel size equals the requested size.
			UIGraphics.BeginImageContextWithOptions (size, true, 1);
			try {
				var g = UIGraphics.GetCurrentContext ();
				// The finally block still ends the context when this returns null.
				if (g == null)
					return null;

				PlaceholderView.DrawPlaceholderBackground (g, new RectangleF (PointF.Empty, size), false);

				// don't make the mountain look like it's bigger than twice the image, otherwise it looks odd for really wide or really tall images
				var mtnSize = size;
				// Example: 300x100 exceeds twice the height, so mtnSize becomes 200x100 and hDiff
				// is 50, which centres the mountain; a height clamp leaves hDiff 0.
				if (mtnSize.Height > 2 * mtnSize.Width)
					mtnSize.Height = 2 * mtnSize.Width;
				else if (mtnSize.Width > 2 * mtnSize.Height)
					mtnSize.Width = 2 * mtnSize.Height;

				var hDiff = Math.Abs (size.Width - mtnSize.Width) / 2;

				var mtn = new CGPath ();
				// Two peaks at a quarter and half height, with a valley between, on a base inset 2
				// from the bottom.
				mtn.AddLines (new[] {
					new PointF (2 + hDiff, mtnSize.Height - 2),
					new PointF (mtnSize.Width / 4f + hDiff, mtnSize.Height / 4f),
					new PointF (2 * mtnSize.Width / 4f + hDiff, 3 * mtnSize.Height / 4f),
					new PointF (3 * mtnSize.Width / 4f + hDiff, 2 * mtnSize.Height / 4f),
					new PointF (mtnSize.Width - 4 + hDiff, mtnSize.Height - 2),
				});

				mtn.CloseSubpath ();

				var grad = new CGGradient (CGColorSpace.CreateDeviceRGB (), new [] {
					SharedStyles.ImageViewPlaceholderMountainGradientStart.ToCGColor (),
					SharedStyles.ImageViewPlaceholderMountainGradientEnd.ToCGColor (),
				});

				// Saving and restoring the state confines the clip to the gradient, so the stroke
				// below is not clipped.
				g.SaveState ();
				g.AddPath (mtn);
				g.Clip ();
				// A vertical gradient from base to first peak; both extend flags fill the clipped
				// area beyond the endpoints.
				g.DrawLinearGradient (grad, new PointF (0, mtnSize.Height - 2), new PointF (0, mtnSize.Height / 4f), CGGradientDrawingOptions.DrawsAfterEndLocation | CGGradientDrawingOptions.DrawsBeforeStartLocation);
				g.RestoreState ();

				g.AddPath (mtn);
				g.SetStrokeColor (SharedStyles.ImageViewPlaceholderMountainStroke.ToCGColor ());
				g.SetLineWidth (.2f);
				g.StrokePath ();

				// For 200x100 the sun is 25 across, at x 150 plus hDiff and y 12.5.
				var sunSize = Math.Max (mtnSize.Width / 8, mtnSize.Height / 8);
				g.AddEllipseInRect (new RectangleF (6 * mtnSize.Width / 8 + hDiff, mtnSize.Height / 8, sunSize, sunSize));
				g.SetFillColor (SharedStyles.ImageViewPlaceholderSunColor.ToCGColor ());
				g.FillPath ();

				return UIGraphics.GetImageFromCurrentImageContext ();
			} finally {
				UIGraphics.EndImageContext ();
			}
		}

		/// <summary>
		/// Draw a WKInterfaceGroup placeholder rectangle.
		/// </summary>
		public static UIImage DrawWKInterfaceGroupPlaceholder (SizeF size, string label = "Group")
		{
			// Non-opaque context so only the dashed outline and label show.
			UIGraphics.BeginImageContextWithOptions (size, false, 1);
			try {
				const float dashSize = 5f;
				var rectSz = NativeExtensions.RoundToMultiples (size, dashSize);
				// The rectangle size is rounded by RoundToMultiples with the dash size, then
				// centred in the image.
				var rect = new RectangleF ((size.Width - rectSz.Width) / 2, (size.Height - rectSz.Height) / 2, rectSz.Width, rectSz.Height);
				var center = rect.Center ();
				var outlineColor = new UIColor (1, 1, 1, 0.67f);

				outlineColor.SetStroke ();
				UIColor.Clear.SetFill ();

				var path = UIBezierPath.FromRect (rect);
				path.LineWidth = 3;
				path.SetLineDash (new [] {10f, 10f}, dashSize);
				path.Fill ();
				path.Stroke ();

				var str = new NSString (label);
				// The label is measured with the body font within the image size and drawn centred
				// on the rectangle.
				var sz = str.GetStringSize (UIFont.PreferredBody, size);
				str.DrawString (new PointF (center.X - sz.Width / 2, center.Y - sz.Height / 2), new UIStringAttributes {
					Font = UIFont.PreferredBody,
					ForegroundColor = outlineColor,
				});

				return UIGraphics.GetImageFromCurrentImageContext ();
			} finally {
				UIGraphics.EndImageContext ();
			}
		}
	}
}
