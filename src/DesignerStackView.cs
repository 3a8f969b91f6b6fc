using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	/// <summary>
	/// Made in place of a plain UIStackView.
	/// </summary>
	public class DesignerStackView : UIStackView
	{
		public DesignerStackView ()
		{
		}
	}
}
