using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Bll.Xml
{
    /// <summary>
    /// Сериализация объектов в XML (XmlSerializer) для журналов и хранения чеков в локальной БД.
    /// </summary>
    public sealed class XmlSerializerHelper
    {
        public static XmlSerializerHelper Current { get; } = new XmlSerializerHelper();

        private readonly ConcurrentDictionary<Type, XmlSerializer> serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        public string SerializeToXml(object value, Encoding encoding = null)
        {
            if (value == null)
            {
                return null;
            }

            using (var writer = new EncodedStringWriter(encoding ?? Encoding.UTF8))
            {
                serializers.GetOrAdd(value.GetType(), t => new XmlSerializer(t)).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public T DeserializeFromXml<T>(string xml, Encoding encoding = null)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)serializers.GetOrAdd(typeof(T), t => new XmlSerializer(t)).Deserialize(reader);
            }
        }

        private sealed class EncodedStringWriter : StringWriter
        {
            public EncodedStringWriter(Encoding encoding)
            {
                Encoding = encoding;
            }

            public override Encoding Encoding { get; }
        }
    }
}
