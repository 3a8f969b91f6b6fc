using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// The state of a parse at one element or attribute. An object element's context gets the
	/// model made for it; a member's context (an attribute or child element offered to its owner)
	/// has the owner's model. The id cache, the document and the session slots are shared with
	/// every descendant context.
	/// </summary>
	public class ParseContext
	{
		readonly ParseContext parent;
		readonly XObject xobject;
		readonly ModelObject parentModel;
		readonly Dictionary<string, object> cache;
		readonly string[] viewsToHide;
		IosDocument storyboard;
		DeviceFamily targetRuntime;
		Parser parser;
		object controller;
		object customClassManager;
		object window;

		public ParseContext (ParseContext parent, XObject xobject, ModelObject parentModel = null, Parser parser = null, string[] viewsToHide = null)
		{
			this.parent = parent;
			this.xobject = xobject;
			this.parentModel = parentModel ?? parent.ModelObject;
			this.parser = parser;
			this.viewsToHide = viewsToHide;
			cache = parent.cache;
			ModelObject = parent.ModelObject;
		}

		ParseContext (XObject xobject, IosDocument storyboard, DeviceFamily targetRuntime, Parser parser)
		{
			this.xobject = xobject;
			this.storyboard = storyboard;
			this.targetRuntime = targetRuntime;
			this.parser = parser;
			cache = new Dictionary<string, object> ();
			ModelObject = storyboard;
			IsRoot = true;
		}

		/// <summary>
		/// The root context of a document: it reads the document's kind and target runtime, makes
		/// the document model and picks the parser for that runtime.
		/// </summary>
		public static ParseContext CreateRenderingContext (XElement document, Func<DeviceFamily, Parser> parserFactory)
		{
			var runtime = ReadTargetRuntime (document);
			var storyboard = Parser.CreateDocument (document);
			return new ParseContext (document, storyboard, runtime, parserFactory (runtime));
		}

		/// <summary>A context for a model-only parse of one element, outside any document.</summary>
		internal static ParseContext CreateModelContext (XElement element, DeviceFamily targetRuntime, Parser parser)
		{
			return new ParseContext (element, null, targetRuntime, parser);
		}

		/// <summary>
		/// The device family a document's targetRuntime names ("iOS.CocoaTouch.iPad", "AppleTV",
		/// "watchKit"); iPhone for any other.
		/// </summary>
		internal static DeviceFamily ReadTargetRuntime (XElement document)
		{
			switch ((string) document.Attribute ("targetRuntime")) {
			case "watchKit":
				return DeviceFamily.WatchOS;
			case "AppleTV":
				return DeviceFamily.AppleTV;
			case "iOS.CocoaTouch.iPad":
				return DeviceFamily.iPad;
			default:
				return DeviceFamily.iPhone;
			}
		}

		public ParseContext CreateSubcontext ()
		{
			return new ParseContext (this, xobject);
		}

		/// <summary>The model that owns this element or attribute.</summary>
		public ModelObject ParentModel {
			get { return parentModel; }
		}

		public ModelObject ModelObject { get; set; }

		public XObject XObject {
			get { return xobject; }
		}

		public XElement AsXElement {
			get { return xobject as XElement; }
		}

		public XAttribute AsXAttribute {
			get { return xobject as XAttribute; }
		}

		/// <summary>The local name of the element or of the attribute.</summary>
		public string LocalName {
			get {
				var attribute = AsXAttribute;
				if (attribute != null)
					return attribute.Name.LocalName;
				var element = AsXElement;
				return element == null ? null : element.Name.LocalName;
			}
		}

		/// <summary>The element's "key" attribute; null for attributes.</summary>
		public string ElementKey {
			get {
				var element = AsXElement;
				return element == null ? null : (string) element.Attribute ("key");
			}
		}

		/// <summary>The attribute's name; null for elements.</summary>
		public string AttributeName {
			get {
				var attribute = AsXAttribute;
				return attribute == null ? null : attribute.Name.LocalName;
			}
		}

		/// <summary>Native objects by document id, shared by the whole parse.</summary>
		public Dictionary<string, object> Cache {
			get { return cache; }
		}

		public Parser Parser {
			get { return parser ?? (parent == null ? null : parent.Parser); }
			internal set { parser = value; }
		}

		public IosDocument Storyboard {
			get { return parent == null ? storyboard : parent.Storyboard; }
		}

		public DeviceFamily TargetRuntime {
			get { return parent == null ? targetRuntime : parent.TargetRuntime; }
		}

		public bool IsWatchKitStoryboard {
			get { return TargetRuntime == DeviceFamily.WatchOS; }
		}

		public bool IsRoot { get; set; }

		/// <summary>Ids of the views drawn fully transparent; never null.</summary>
		public string[] ViewsToHide {
			get { return viewsToHide ?? (parent == null ? new string [0] : parent.ViewsToHide); }
		}

		public object Controller {
			get { return controller ?? (parent == null ? null : parent.Controller); }
			set { controller = value; }
		}

		public object CustomClassManager {
			get { return customClassManager ?? (parent == null ? null : parent.CustomClassManager); }
			set { customClassManager = value; }
		}

		public object Window {
			get { return window ?? (parent == null ? null : parent.Window); }
			set { window = value; }
		}
	}
}
