// Stand-in for the iOS UIKit binding: UIApplication (Main and its main-thread loop) and UIApplicationDelegate.
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.UIKit
{
	[Register ("UIApplication")]
	public class UIApplication : UIResponder
	{
		static UIApplication shared;

		public UIApplication ()
		{
		}

		public UIApplication (IntPtr handle) : base (handle)
		{
		}

		public static UIApplication SharedApplication {
			get {
				if (shared == null)
					shared = new UIApplication ();
				return shared;
			}
		}

		public UIWindow KeyWindow {
			get { return UIWindow.KeyWindow; }
		}

		// The status bar's frame on this device: the screen's width, 20 points high.
		public RectangleF StatusBarFrame {
			get { return new RectangleF (0, 0, UIScreen.MainScreen.Bounds.Width, 20); }
		}

		// Makes the application (of principalClassName, else UIApplication) and the delegate of the class registered as
		// delegateClassName, calls FinishedLaunching, then runs what other threads post to the main thread, forever.
		public static void Main (string [] args, string principalClassName, string delegateClassName)
		{
			shared = (UIApplication) CreateInstance (principalClassName ?? "UIApplication");
			var appDelegate = (UIApplicationDelegate) CreateInstance (delegateClassName);
			appDelegate.FinishedLaunching (shared, new NSDictionary ());
			MainLoop.Run ();
		}

		static NSObject CreateInstance (string className)
		{
			var cls = NativeClass.ForName (className);
			if (cls == null)
				throw new InvalidOperationException (string.Format ("No class registered as '{0}'", className));
			return (NSObject) Activator.CreateInstance (cls.Type);
		}
	}

	[Register ("UIApplicationDelegate")]
	public class UIApplicationDelegate : NSObject
	{
		public UIApplicationDelegate ()
		{
		}

		public UIApplicationDelegate (IntPtr handle) : base (handle)
		{
		}

		[Export ("application:didFinishLaunchingWithOptions:")]
		public virtual bool FinishedLaunching (UIApplication app, NSDictionary options)
		{
			return true;
		}
	}
}
