/*
 * Abstract Parser base that adds static checks of the running device's OS version and system name.
 * It also turns any element, attribute or other XML node that reaches ParseUnknownElement into a
 * NotSupportedException that names it.
 */
using System;
using System.Xml.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.Design
{
	public abstract class ServerParser : Parser
	{
		protected ServerParser ()
		{
		}

		/// <summary>
		/// Each version property asks UIDevice whether the system is at least the given major and
		/// minor version.
		/// </summary>
		public static bool AtLeastiOS7 {
			get {
				return UIDevice.CurrentDevice.CheckSystemVersion (7, 0);
			}
		}

		public static bool AtLeastiOS8 {
			get {
				return UIDevice.CurrentDevice.CheckSystemVersion (8, 0);
			}
		}

		public static bool AtLeastiOS82 {
			get {
				return UIDevice.CurrentDevice.CheckSystemVersion (8, 2);
			}
		}

		public static bool AtLeastiOS83 {
			get {
				return UIDevice.CurrentDevice.CheckSystemVersion (8, 3);
			}
		}

		public static bool AtLeastiOS9 {
			get {
				return UIDevice.CurrentDevice.CheckSystemVersion (9, 0);
			}
		}

		/// <summary>
		/// These compare UIDevice.SystemName with exact strings, so any other name makes all three
		/// return false.
		/// </summary>
		public static bool IsIOS {
			get {
				return UIDevice.CurrentDevice.SystemName == "iPhone OS";
			}
		}

		public static bool IsTVOS {
			get {
				return UIDevice.CurrentDevice.SystemName == "tvOS";
			}
		}

		public static bool IsWatchOS {
			get {
				return UIDevice.CurrentDevice.SystemName == "Watch OS";
			}
		}

		protected override void ParseUnknownElement (ParseContext context)
		{
			// The element case is checked before the attribute case. A node that is neither is
			// written out whole after a newline in the message.
			if (context.AsXElement != null)
				throw new NotSupportedException (
					String.Format ("Could not parse element '{0}'", context.AsXElement.Name.LocalName));

			if (context.AsXAttribute != null)
				throw new NotSupportedException (
					String.Format ("Could not parse attribute '{0}'", context.AsXAttribute.Name.LocalName));

			throw new NotSupportedException (
				String.Format ("Could not parse: {0}{1}", Environment.NewLine, context.XObject));
		}
	}
}
