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
        [XmlAttribute(AttributeName = "code")] [JsonProperty(PropertyName = "code", Required = Required.DisallowNull)]
        public int Code { get; set; }

        [XmlElement(ElementName = "DOCUMENTDATA")] [JsonProperty(PropertyName = "DOCUMENTDATA", Required = Required.Default)]
        public DocumentData DocumentData { get; set; }


        public PrintDocument()
        {
            DocumentData = new DocumentData();
        }
    }
}
