/*
 * Converts objects to XML text and back with XmlSerializer; the client uses it for request bodies
 * and replies.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client
{
    internal static class XmlHelper
    {
        public static string SerializeToXml<T>(this T obj)
        {
            using (var memoryStream = new MemoryStream())
            using (TextWriter streamWriter = new StreamWriter(memoryStream))
            using (XmlWriter xmlWriter = XmlWriter.Create(streamWriter, new XmlWriterSettings { Encoding = Encoding.UTF8 }))
            {
                // The serializer is built for the static type T, not the runtime type of obj.
                var xmlSerializer = new XmlSerializer(typeof(T));
                xmlSerializer.Serialize(xmlWriter, obj);

                // The bytes written into memory are decoded back as UTF-8 to produce the returned
                // text.
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        public static TResult DeserializeXmlTo<TResult>(this string response) where TResult : class
        {
            try
            {
                // A null response makes StringReader throw, which is wrapped below like any parse
                // error.
                using (var reader = new StringReader(response))
                {
                    return new XmlSerializer(typeof(TResult)).Deserialize(reader) as TResult;
                }
            }
            catch (Exception e)
            {
                var newLines = Environment.NewLine + Environment.NewLine;
                // The message holds the full response text and the target type name, and the
                // original error is kept as the inner exception.
                throw new InvalidOperationException(
                    "Cannot deserialize string: " +
                    newLines + "'" + response + "'" + newLines +
                    "to type " + typeof(TResult).FullName, e);
            }
        }
    }
}
