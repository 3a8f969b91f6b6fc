namespace MonoTouch.Design
{
	/// <summary>
	/// A navigation bar, toolbar or tab bar.
	/// </summary>
	public class ProxiedBar : ProxiedView
	{
		/// <summary>
		/// A bar that belongs to a navigation or tab bar controller, which places it.
		/// </summary>
		public bool IsOwnedByController {
			get { return Parent is ProxiedViewController; }
		}
	}

	public class ProxiedNavigationBar : ProxiedBar
	{
	}

	public class ProxiedToolbar : ProxiedBar
	{
	}

	public class ProxiedTabBar : ProxiedBar
	{
	}

	/// <summary>
	/// A tab bar item or bar button item, drawn by the bar that shows it.
	/// </summary>
	public class ProxiedBarItem : ProxiedView
	{
		public override bool CanConstrain {
			get { return false; }
		}
	}
}
