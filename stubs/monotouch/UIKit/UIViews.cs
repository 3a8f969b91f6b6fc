// Stand-in for the iOS UIKit binding: the progress and activity indicators, the web view and the visual effect views, plain state with UIKit's sizes.
using System;
using System.Drawing;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIProgressView : UIView
	{
		public UIProgressView ()
		{
		}

		public UIProgressView (IntPtr handle) : base (handle)
		{
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return new SizeF (NoIntrinsicMetric, 2);
		}
	}

	public class UIActivityIndicatorView : UIView
	{
		bool hidesWhenStopped = true;
		bool animating;
		UIActivityIndicatorViewStyle style = UIActivityIndicatorViewStyle.White;

		public UIActivityIndicatorView ()
		{
		}

		public UIActivityIndicatorView (IntPtr handle) : base (handle)
		{
		}

		public UIActivityIndicatorViewStyle ActivityIndicatorViewStyle {
			get { return style; }
			set { style = value; }
		}

		// A stopped indicator that hides when stopped is hidden, as UIKit does.
		public bool HidesWhenStopped {
			get { return hidesWhenStopped; }
			set {
				hidesWhenStopped = value;
				if (value && !animating)
					Hidden = true;
			}
		}

		public void StartAnimating ()
		{
			animating = true;
			Hidden = false;
		}

		public override SizeF GetIntrinsicContentSize ()
		{
			return style == UIActivityIndicatorViewStyle.WhiteLarge ? new SizeF (37, 37) : new SizeF (20, 20);
		}
	}

	/// <summary>
	/// Holds no content and loads nothing here; UIKit's UIWebView renders web pages.
	/// </summary>
	public class UIWebView : UIView
	{
		public UIWebView ()
		{
		}

		public UIWebView (IntPtr handle) : base (handle)
		{
		}
	}

	public class UIVisualEffect : NSObject
	{
		public UIVisualEffect ()
		{
		}

		public UIVisualEffect (IntPtr handle) : base (handle)
		{
		}
	}

	public class UIBlurEffect : UIVisualEffect
	{
		public UIBlurEffect ()
		{
		}

		public UIBlurEffect (IntPtr handle) : base (handle)
		{
		}

		public UIBlurEffectStyle Style { get; private set; }

		public static UIBlurEffect FromStyle (UIBlurEffectStyle style)
		{
			return new UIBlurEffect { Style = style };
		}
	}

	public class UIVisualEffectView : UIView
	{
		UIView contentView;

		public UIVisualEffectView ()
		{
		}

		public UIVisualEffectView (IntPtr handle) : base (handle)
		{
		}

		public UIVisualEffectView (UIVisualEffect effect)
		{
			Effect = effect;
		}

		/// <summary>
		/// The effect is only stored; nothing is blurred or tinted here, unlike UIKit.
		/// </summary>
		public UIVisualEffect Effect { get; set; }

		// Made on first use, filling the view.
		public UIView ContentView {
			get {
				if (contentView == null) {
					contentView = new UIView (Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight };
					AddSubview (contentView);
				}
				return contentView;
			}
		}
	}
}
