using MonoTouch.Design.Server;
using System;
using System.Security;
using System.Security.Policy;



namespace MonoTouch.Design.Server {
	public interface IRequestContext {
		CommandRequest Request { get; }
		void SendResponse (CommandResponse response);
	}
}



namespace MonoTouch.Design {
	public delegate void IMP0 (IntPtr id, IntPtr sel);
	public delegate IntPtr IMP1 (IntPtr id, IntPtr sel, IntPtr arg1);
	public delegate void IMP3 (IntPtr id, IntPtr sel, IntPtr arg1, IntPtr arg2, IntPtr arg3);

	/// <summary>
	/// Replacements receive the original implementation first, so they can call through to it.
	/// </summary>
	public delegate void ReplacementMethod0 (IMP0 original, IntPtr id, IntPtr sel);
	public delegate IntPtr ReplacementMethod1 (IMP1 original, IntPtr id, IntPtr sel, IntPtr arg1);
	public delegate void ReplacementMethod3 (IMP3 original, IntPtr id, IntPtr sel, IntPtr arg1, IntPtr arg2, IntPtr arg3);

	/// <summary>
	/// Values are distinct bits so styles combine; Default is zero and sets no flag.
	/// </summary>
	[Flags]
	public enum PlaceholderStyle {
		Default = 0,
		Error = 0x1,
		Inset = 0x2,
		CenterView = 0x4,
		CenterSuperview = 0x8,
		CenterViewController = 0x10,

		View = CenterView,
		/// <summary>
		/// TableView and ViewController both combine Inset with a centring flag; test flags with
		/// HasFlag or a mask, since equality checks against single bits miss these composites.
		/// </summary>
		TableView = CenterSuperview | Inset,
		ViewController = CenterViewController | Inset,
	}
}
