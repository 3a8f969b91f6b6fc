using System;
using System.ComponentModel;

namespace MonoTouch.Design.Server
{
	/// <summary>
	/// The site given to components the designer creates; it puts them into design mode.
	/// </summary>
	public class DesignerSite : ISite
	{
		public IComponent Component {
			get { return null; }
		}

		public IContainer Container {
			get { return null; }
		}

		public bool DesignMode {
			get { return true; }
		}

		public string Name { get; set; }

		public object GetService (Type serviceType)
		{
			return null;
		}
	}
}
