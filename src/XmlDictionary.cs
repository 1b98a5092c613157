/*
 * Lets a dictionary go through XmlSerializer and come back. XmlSerializer writes and reads the
 * wrapper element itself, so WriteXml and ReadXml deal only with the item elements inside it. Keys
 * and values are handled by one XmlSerializer for each type, which is built once for each
 * TKey/TValue pair and kept in static fields.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// Dictionary that XmlSerializer can write and read back: each pair becomes
/// &lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt;.
/// </summary>
public class XmlDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
	private static readonly XmlSerializer _keySerializer = new XmlSerializer(typeof(TKey));
	private static readonly XmlSerializer _valueSerializer = new XmlSerializer(typeof(TValue));

	public XmlSchema GetSchema()
	{
		return null;
	}

	public void ReadXml(XmlReader reader)
	{
		Clear();
		// An empty wrapper such as <dict/> has no end tag. The flag must be read before Read moves
		// past the element, and returning early skips a ReadEndElement that would fail.
		bool wasEmpty = reader.IsEmptyElement;
		reader.Read();
		if (wasEmpty)
			return;

		reader.MoveToContent();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.ReadStartElement("item");
			reader.ReadStartElement("key");
			TKey key = (TKey)_keySerializer.Deserialize(reader);
			reader.ReadEndElement();
			reader.ReadStartElement("value");
			TValue value = (TValue)_valueSerializer.Deserialize(reader);
			reader.ReadEndElement();
			reader.ReadEndElement();
			reader.MoveToContent();
			this[key] = value;
		}
		reader.ReadEndElement();
	}

	public void WriteXml(XmlWriter writer)
	{
		foreach (KeyValuePair<TKey, TValue> pair in this)
		{
			writer.WriteStartElement("item");
			writer.WriteStartElement("key");
			_keySerializer.Serialize(writer, pair.Key);
			writer.WriteEndElement();
			writer.WriteStartElement("value");
			_valueSerializer.Serialize(writer, pair.Value);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
