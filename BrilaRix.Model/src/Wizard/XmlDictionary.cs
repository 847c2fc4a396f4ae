/*
 * A Dictionary that XmlSerializer can handle through IXmlSerializable. It writes its entries as a
 * list of Entry elements with Key and Value children, and reads the same list back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace BrilaRix.Model.Wizard
{
	[Serializable]
	public class XmlDictionary<T,V>
		: Dictionary<T, V>, IXmlSerializable
	{
		public XmlDictionary(SerializationInfo info, StreamingContext ctx) : base(info ,ctx) 
		{
		}
		public XmlDictionary() { }
		
		XmlSchema IXmlSerializable.GetSchema() { return null; }
		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			// Clearing first replaces any earlier contents, and a repeated key in the XML makes
			// Add throw.
			Clear();
			var serializer = new XmlSerializer(typeof(List<Entry>));
			// Moves past the dictionary's own start element onto the nested list element.
			reader.Read();
			foreach (var item in (List<Entry>)serializer.Deserialize(reader))
			{
				Add(item.Key, item.Value);
			}
			reader.ReadEndElement();
		}
		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			var list = new List<Entry>(Count);
			foreach (var item in this)
			{
				list.Add(new Entry(item.Key, item.Value));
			}
			var serializer = new XmlSerializer(list.GetType());
			serializer.Serialize(writer, list);
		}
		
		[XmlType("Entry")]
		public struct Entry
		{
			/// <summary>
			/// Calling this() lets the struct be fully initialized before its properties are
			/// assigned.
			/// </summary>
			public Entry(T key, V value) : this()
			{
				Key = key;
				Value = value;
			}
			[XmlElement("Key")]
			public T Key { get; set; }
			[XmlElement("Value")]
			public V Value { get; set; }
		}
	}
}
