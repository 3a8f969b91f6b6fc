using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	/// <summary>
	/// A button's look in one control state (a state element).
	/// </summary>
	public class State
	{
		public UIControlState ControlState { get; set; }
		public string Title { get; set; }
		public UIColor TitleColor { get; set; }
		public UIColor TitleShadowColor { get; set; }
		public UIImage Image { get; set; }
		public UIImage BackgroundImage { get; set; }

		/// <summary>
		/// Sets on the button what this state states; what it leaves out stays as it is.
		/// </summary>
		public void ApplyTo (UIButton button)
		{
			if (Title != null)
				button.SetTitle (Title, ControlState);
			if (TitleColor != null)
				button.SetTitleColor (TitleColor, ControlState);
			if (TitleShadowColor != null)
				button.SetTitleShadowColor (TitleShadowColor, ControlState);
			if (Image != null)
				button.SetImage (Image, ControlState);
			if (BackgroundImage != null)
				button.SetBackgroundImage (BackgroundImage, ControlState);
		}
	}
}
