/*
 * Carries a string-keyed dictionary through XmlSerializer: each pair becomes an entry element
 * keyed by an attribute, and one serializer for T, shared by every instance, writes and reads its
 * value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Xamarin.Interface.Serialization
{
	/// <summary>
	/// A string-keyed dictionary that XmlSerializer can write and read: one
	/// &lt;entry key="..."&gt; element per pair, holding the value as XmlSerializer writes it.
	/// </summary>
	public class SerializableDictionary<T> : Dictionary<string, T>, IXmlSerializable
	{
		static readonly XmlSerializer valueSerializer = new XmlSerializer (typeof (T));

		public XmlSchema GetSchema ()
		{
			return null;
		}

		public void WriteXml (XmlWriter writer)
		{
			var ns = new XmlSerializerNamespaces ();
			// The empty prefix mapping keeps each value from carrying its own xsi and xsd
			// namespace declarations.
			ns.Add (string.Empty, string.Empty);
			foreach (var pair in this) {
				writer.WriteStartElement ("entry");
				writer.WriteAttributeString ("key", pair.Key);
				valueSerializer.Serialize (writer, pair.Value, ns);
				writer.WriteEndElement ();
			}
		}

		public void ReadXml (XmlReader reader)
		{
			bool empty = reader.IsEmptyElement;
			reader.ReadStartElement ();
			// An empty container has no end tag, so reading must stop here, before the final
			// ReadEndElement.
			if (empty)
				return;
			while (reader.MoveToContent () == XmlNodeType.Element) {
				var key = reader.GetAttribute ("key");
				reader.ReadStartElement ("entry");
				reader.MoveToContent ();
				// A duplicate key, or an entry with no key attribute, makes Add throw.
				Add (key, (T) valueSerializer.Deserialize (reader));
				reader.MoveToContent ();
				reader.ReadEndElement ();
			}
			reader.ReadEndElement ();
		}
	}
}
