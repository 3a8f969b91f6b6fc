using System;
using System.Drawing;
using MonoTouch.Design.Server;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using MonoTouch.UIKit;
using TouchUnit.Bindings;
using Xunit;

namespace MonoTouch.Design.Tests
{
	// The Objective-C runtime stand-in as the project's own code uses it.
	public class RuntimeTests
	{
		[Fact]
		public void EmptyDesignerImageViewAnswersImageWithTheMountain ()
		{
			var view = new DesignerImageView ();
			view.Frame = new RectangleF (0, 0, 120, 80);
			view.LayoutIfNeeded ();

			// DesignerImageView's static constructor removed its `image` override, so the selector
			// reaches UIImageView's own image: the placeholder drawn at the view's size.
			var image = Runtime.GetNSObject<UIImage> (view.Handle.IntPtr_objc_msgSend (Selector.GetHandle ("image")));
			Assert.NotNull (image);
			Assert.Null (view.Image);
			Assert.False (view.HasImage);
			Assert.Equal (new SizeF (120, 80), image.Size);
			Assert.Equal (ImageResourceManager.DrawPlaceholder (new SizeF (120, 80)).AsPNG ().ToArray (), image.AsPNG ().ToArray ());
		}

		[Fact]
		public void IntrinsicSizeAssociatedObjectsAndCells ()
		{
			var view = new UIView ();
			var other = new UIView ();
			Assert.Equal (new SizeF (UIView.NoIntrinsicMetric, UIView.NoIntrinsicMetric), view.IntrinsicContentSize);
			view.SetIntrinsicContentSize (new SizeF (42, 17));
			Assert.Equal (new SizeF (42, 17), view.IntrinsicContentSize);
			// The swizzle is per class; a view with no stored size still answers its own.
			Assert.Equal (new SizeF (UIView.NoIntrinsicMetric, UIView.NoIntrinsicMetric), other.IntrinsicContentSize);

			var key = Selector.GetHandle ("runtimeTestsKey");
			var value = new NSString ("associated");
			Assert.Null (view.GetAssociatedObject (key));
			view.SetAssociatedObject (key, value);
			Assert.Same (value, view.GetAssociatedObject (key));
			Assert.Null (other.GetAssociatedObject (key));

			var frame = new RectangleF (0, 0, 320, 44);
			var cell = NativeExtensions.UITableViewCellWithFrameReuseIdentifier (frame, "Cell");
			Assert.Equal (frame, cell.Frame);
			Assert.Equal ("Cell", cell.ReuseIdentifier);
			var anonymous = NativeExtensions.UITableViewCellWithFrameReuseIdentifier (new RectangleF (0, 0, 10, 10), null);
			Assert.Null (anonymous.ReuseIdentifier);
			Assert.NotEqual (cell.Handle, anonymous.Handle);
		}
	}
}
