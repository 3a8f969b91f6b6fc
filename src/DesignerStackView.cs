using System;
using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	/// <summary>
	/// Made in place of a plain UIStackView, so that the designer can tell it stands for one.
	/// </summary>
	public class DesignerStackView : UIStackView, IPlaceholder
	{
		public DesignerStackView ()
		{
		}

		public Type ActualType {
			get { return typeof (UIStackView); }
		}

		public object ActualObject {
			get { return this; }
		}
	}
}
