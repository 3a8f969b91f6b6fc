using System.Collections.Generic;

namespace MonoTouch.Design
{
	/// <summary>
	/// The bar button items a controller shows in its navigation controller's toolbar.
	/// </summary>
	public class ToolbarItems : List<ProxiedView>
	{
	}
}
