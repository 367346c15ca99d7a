/*
 * Groups the request and response types for finding a card by e-mail. FindEMailParam carries the
 * address. FindEMailResp returns an integer result, the matching EMailInfo and an optional
 * SolvonorException. FindEMailIncomeData is a JSON-only object.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;

    /// <summary>
    /// Has no XML attributes, so only its JSON form is defined. AC, MC and aMA are the wire names,
    /// and an absent aMA leaves the flag false.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class FindEMailIncomeData
    {
        [JsonProperty(PropertyName = "AC", Required = Required.Default)]
        public string AuthCode { get; set; }

        [JsonProperty(PropertyName = "MC", Required = Required.Default)]
        public string MagicCode { get; set; }

        [JsonProperty(PropertyName = "aMA", Required = Required.Default)]
        public bool IsAnonymousMarketingAction { get; set; }
    }

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "FindEMailParam", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class FindEMailParam
    {
        [JsonProperty(PropertyName = "EMail", Required = Required.Default)]
        [XmlElement(ElementName = "EMail")]
        public string EMail { get; set; }
    }

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "FindEMailResp", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class FindEMailResp
    {
        /// <summary>
        /// EMailInfo starts as an empty instance, so a response built without a match still carries
        /// zeroed account and card numbers instead of null.
        /// </summary>
        public FindEMailResp()
        {
            this.Result = 0;
            this.EMailInfo = new EMailInfo();
            this.SolvonorException = null;
        }

        [JsonProperty(PropertyName = "Result", Required = Required.Always)]
        [XmlElement(ElementName = "Result")]
        public int Result { get; set; }

        [JsonProperty(PropertyName = "EMailInfo", Required = Required.Default)]
        [XmlElement(ElementName = "EMailInfo")]
        public EMailInfo EMailInfo { get; set; }

        /// <summary>
        /// IsNullable = false makes XmlSerializer leave the element out when the value is null,
        /// rather than writing an xsi:nil element.
        /// </summary>
        [JsonProperty(PropertyName = "SolvonorException", Required = Required.Default)]
        [XmlElement(ElementName = "SolvonorException", IsNullable = false)]
        public SolvonorException SolvonorException { get; set; }
    }
}
