using System;
using System.Linq;
using MonoTouch.Design;
using MonoTouch.Design.Server;
using MonoTouch.UIKit;
using Xamarin.Interface.ViewHierarchy;
using Xunit;
using Xunit.Abstractions;

namespace MonoTouch.Design.Tests
{
	public class ScratchRender
	{
		ITestOutputHelper output;
		public ScratchRender (ITestOutputHelper output) { this.output = output; }

		[Fact]
		public void Scratch ()
		{
			TestEnvironment.Init ();
			var controller = new SessionController ("scratch");
			var sb = (Storyboard) controller.LoadFullXml (TestEnvironment.Document ("Main.storyboard"));
			var table = (ProxiedTableView) sb.FindById ("TBL-tv-001");
			var t = (UITableView) table.ProxiedObject;
			output.WriteLine ("{0} {1} {2}", t.Frame, t.ContentSize, t.TableFooterView.Frame);
		}
	}
}
