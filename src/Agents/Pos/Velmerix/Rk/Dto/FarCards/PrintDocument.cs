/*
 * Describes a document to print, with a numeric code, an id, a format, a printer profile,
 * structured DOCUMENTDATA and raw DATA. In XML the two data members are child elements and the
 * rest are attributes.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "printDocument", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class PrintDocument
    {
        /// <summary>
        /// Code is an int that rejects null in JSON and must parse as an integer in XML.
        /// </summary>
        [XmlAttribute(AttributeName = "code")] [JsonProperty(PropertyName = "code", Required = Required.DisallowNull)]
        public int Code { get; set; }

        [XmlElement(ElementName = "DOCUMENTDATA")] [JsonProperty(PropertyName = "DOCUMENTDATA", Required = Required.Default)]
        public DocumentData DocumentData { get; set; }

        [XmlAttribute(AttributeName = "id")] [JsonProperty(PropertyName = "id", Required = Required.Default)]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "format")] [JsonProperty(PropertyName = "format", Required = Required.Default)]
        public string Format { get; set; }

        [XmlAttribute(AttributeName = "printerprofile")] [JsonProperty(PropertyName = "printerprofile", Required = Required.Default)]
        public string PrinterProfile { get; set; }

        /// <summary>
        /// Data is written as element text, so the XmlSerializer escapes markup characters in it.
        /// </summary>
        [XmlElement(ElementName = "DATA")] [JsonProperty(PropertyName = "DATA", Required = Required.Default)]
        public string Data { get; set; }


        /// <summary>
        /// DocumentData is created up front, so a new print document always carries a DOCUMENTDATA
        /// element.
        /// </summary>
        public PrintDocument()
        {
            DocumentData = new DocumentData();
        }
    }
}
