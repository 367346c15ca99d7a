/*
 * Defines the request and response for fetching a card's image. The request holds only the
 * required card number. The response carries an integer Result, an ImageInfo and an optional
 * SolvonorException.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "GetCardImageExParam", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class GetCardImageExParam
    {
        [JsonProperty(PropertyName = "Card", Required = Required.Always)]
        [XmlElement(ElementName = "Card")]
        public long Card { get; set; }
    }

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "GetCardImageExResp", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class GetCardImageExResp
    {
        /// <summary>
        /// ImageInfo is created up front, so the serialized response has an ImageInfo element
        /// unless a caller sets it to null.
        /// </summary>
        public GetCardImageExResp()
        {
            this.Result = 0;
            this.ImageInfo = new ImageInfo();
            this.SolvonorException = null;
        }

        [JsonProperty(PropertyName = "Result", Required = Required.Always)]
        [XmlElement(ElementName = "Result")]
        public int Result { get; set; }

        /// <summary>
        /// AllowNull requires the ImageInfo key in incoming JSON but accepts null, unlike
        /// SolvonorException below, which may be absent.
        /// </summary>
        [JsonProperty(PropertyName = "ImageInfo", Required = Required.AllowNull)]
        [XmlElement(ElementName = "ImageInfo")]
        public ImageInfo ImageInfo { get; set; }

        [JsonProperty(PropertyName = "SolvonorException", Required = Required.Default)]
        [XmlElement(ElementName = "SolvonorException", IsNullable = false)]
        public SolvonorException SolvonorException { get; set; }
    }
}
