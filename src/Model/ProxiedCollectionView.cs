using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// A collection view; its cells are its subviews, in document order, then its header and footer.
	/// </summary>
	public class ProxiedCollectionView : ProxiedView
	{
		public ProxiedCollectionViewCell[] Cells {
			get { return Subviews.OfType<ProxiedCollectionViewCell> ().ToArray (); }
		}

		public ProxiedCollectionReusableView HeaderView { get; set; }

		public ProxiedCollectionReusableView FooterView { get; set; }

		public ProxiedView BackgroundView { get; set; }

		public override IEnumerable<ModelObject> Children {
			get { return base.Children.Concat (Present (HeaderView, FooterView, BackgroundView)).Distinct (); }
		}
	}

	public class ProxiedCollectionReusableView : ProxiedView
	{
		public override bool CanConstrain {
			get { return false; }
		}
	}

	public class ProxiedCollectionViewCell : ProxiedCollectionReusableView
	{
	}
}
