/*
 * Implements XmlWriter directly onto a text writer and keeps a stack of open elements, so that
 * each layout choice depends on the parent. A start tag stays unfinished until something follows
 * it, which lets an empty element end as "/>". StartLine puts elements, comments and instructions
 * on new indented lines. StartText marks the parent as holding text, so that its later children
 * stay inline. Namespaces are not tracked: LookupPrefix returns null and prefixes are written as
 * given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace MonoTouch.Design.Server
{
	/// <summary>
	/// Writes XML the way Xcode writes storyboards: its declaration, four-space indentation, one
	/// element a line with its attributes on that line, text inline, and "/>" with no space before it.
	/// </summary>
	public class XcodeStyleXmlWriter : XmlWriter
	{
		const string Declaration = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>";

		/// <summary>
		/// HasChildren decides whether the end tag gets its own indented line; HasText suppresses
		/// every line break inside the element.
		/// </summary>
		class OpenElement
		{
			public string Name;
			public bool HasChildren;
			public bool HasText;
		}

		TextWriter writer;
		Stack<OpenElement> elements = new Stack<OpenElement> ();
		WriteState state = WriteState.Start;
		bool startTagOpen;
		/// <summary>
		/// False until the first output, so the first line gets no leading newline.
		/// </summary>
		bool wroteAnything;

		public XcodeStyleXmlWriter (TextWriter writer)
		{
			this.writer = writer;
		}

		public override WriteState WriteState {
			get { return state; }
		}

		public override void WriteStartDocument ()
		{
			writer.Write (Declaration);
			wroteAnything = true;
			state = WriteState.Prolog;
		}

		public override void WriteStartDocument (bool standalone)
		{
			WriteStartDocument ();
		}

		public override void WriteEndDocument ()
		{
			// Closes any elements left open, innermost first, before the final newline.
			while (elements.Count > 0)
				WriteEndElement ();
			writer.Write ('\n');
		}

		public override void WriteDocType (string name, string pubid, string sysid, string subset)
		{
			StartLine ();
			writer.Write (string.Format ("<!DOCTYPE {0}>", name));
		}

		public override void WriteStartElement (string prefix, string localName, string ns)
		{
			StartLine ();
			var name = string.IsNullOrEmpty (prefix) ? localName : prefix + ":" + localName;
			writer.Write ('<');
			writer.Write (name);
			elements.Push (new OpenElement { Name = name });
			startTagOpen = true;
			state = WriteState.Element;
		}

		public override void WriteEndElement ()
		{
			// Nothing followed the name and attributes, so the element closes inline, for example
			// <rect x="1"/>.
			if (startTagOpen) {
				writer.Write ("/>");
				startTagOpen = false;
				elements.Pop ();
				state = WriteState.Content;
				return;
			}
			WriteFullEndElement ();
		}

		public override void WriteFullEndElement ()
		{
			CloseStartTag ();
			var element = elements.Pop ();
			// After the pop, elements.Count equals this element's own depth. For example,
			// <a><b/></a> at top level is written as "<a>", then a newline and "    <b/>", then a
			// newline and "</a>".
			if (element.HasChildren && !element.HasText) {
				writer.Write ('\n');
				WriteIndent (elements.Count);
			}
			writer.Write ("</");
			writer.Write (element.Name);
			writer.Write ('>');
			state = WriteState.Content;
		}

		public override void WriteStartAttribute (string prefix, string localName, string ns)
		{
			// Puts the xmlns prefix on a namespace declaration that came without one, so a
			// declaration of p is written as xmlns:p, while the default declaration stays plain
			// xmlns.
			if (string.IsNullOrEmpty (prefix) && ns == "http://www.w3.org/2000/xmlns/" && localName != "xmlns")
				prefix = "xmlns";
			writer.Write (' ');
			writer.Write (string.IsNullOrEmpty (prefix) ? localName : prefix + ":" + localName);
			writer.Write ("=\"");
			state = WriteState.Attribute;
		}

		public override void WriteEndAttribute ()
		{
			writer.Write ('"');
			state = WriteState.Element;
		}

		public override void WriteString (string text)
		{
			if (text == null)
				return;
			// Attribute values are escaped as attributes and do not mark the element as holding
			// text.
			if (state == WriteState.Attribute) {
				writer.Write (Escape (text, true));
				return;
			}
			StartText ();
			writer.Write (Escape (text, false));
		}

		public override void WriteCData (string text)
		{
			StartText ();
			writer.Write (string.Format ("<![CDATA[{0}]]>", text));
		}

		public override void WriteComment (string text)
		{
			StartLine ();
			writer.Write (string.Format ("<!--{0}-->", text));
		}

		public override void WriteProcessingInstruction (string name, string text)
		{
			StartLine ();
			writer.Write (string.Format ("<?{0} {1}?>", name, text));
		}

		/// <summary>
		/// Whitespace is dropped; layout comes only from StartLine and WriteFullEndElement.
		/// </summary>
		public override void WriteWhitespace (string ws)
		{
		}

		public override void WriteEntityRef (string name)
		{
			WriteRaw (string.Format ("&{0};", name));
		}

		public override void WriteCharEntity (char ch)
		{
			WriteRaw (string.Format ("&#{0};", (int) ch));
		}

		public override void WriteSurrogateCharEntity (char lowChar, char highChar)
		{
			WriteRaw (string.Format ("&#{0};", char.ConvertToUtf32 (highChar, lowChar)));
		}

		public override void WriteChars (char[] buffer, int index, int count)
		{
			WriteString (new string (buffer, index, count));
		}

		public override void WriteRaw (char[] buffer, int index, int count)
		{
			WriteRaw (new string (buffer, index, count));
		}

		public override void WriteRaw (string data)
		{
			// In content, raw data counts as text just like a string, but it is not escaped.
			if (state != WriteState.Attribute)
				StartText ();
			writer.Write (data);
		}

		public override void WriteBase64 (byte[] buffer, int index, int count)
		{
			WriteString (Convert.ToBase64String (buffer, index, count));
		}

		public override string LookupPrefix (string ns)
		{
			return null;
		}

		public override void Flush ()
		{
			writer.Flush ();
		}

		/// <summary>
		/// Flushes; the text writer stays open, it belongs to the caller.
		/// </summary>
		public override void Close ()
		{
			writer.Flush ();
			state = WriteState.Closed;
		}

		void CloseStartTag ()
		{
			if (startTagOpen) {
				writer.Write ('>');
				startTagOpen = false;
			}
		}

		// Elements, comments and the like start a new line, indented by depth, unless their parent holds text.
		void StartLine ()
		{
			CloseStartTag ();
			if (elements.Count > 0) {
				var parent = elements.Peek ();
				parent.HasChildren = true;
				if (parent.HasText)
					return;
			}
			if (wroteAnything)
				writer.Write ('\n');
			WriteIndent (elements.Count);
			wroteAnything = true;
		}

		void StartText ()
		{
			CloseStartTag ();
			if (elements.Count > 0)
				elements.Peek ().HasText = true;
			wroteAnything = true;
			state = WriteState.Content;
		}

		void WriteIndent (int depth)
		{
			for (int i = 0; i < depth; i++)
				writer.Write ("    ");
		}

		static string Escape (string text, bool attribute)
		{
			var sb = new StringBuilder (text.Length);
			foreach (var c in text) {
				switch (c) {
				case '&': sb.Append ("&amp;"); break;
				case '<': sb.Append ("&lt;"); break;
				case '>': sb.Append ("&gt;"); break;
				// Quotes, newlines and tabs are escaped only in attributes, where an XML parser
				// would otherwise normalize newlines and tabs to spaces; carriage returns are
				// escaped everywhere.
				case '"': sb.Append (attribute ? "&quot;" : "\""); break;
				case '\n': sb.Append (attribute ? "&#10;" : "\n"); break;
				case '\r': sb.Append ("&#13;"); break;
				case '\t': sb.Append (attribute ? "&#9;" : "\t"); break;
				default: sb.Append (c); break;
				}
			}
			return sb.ToString ();
		}
	}
}
