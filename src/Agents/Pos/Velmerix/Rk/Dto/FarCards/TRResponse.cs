/*
 * Forms the root TRRESPONSE reply: an error code and text, a time stamp, a place id, a
 * call-after-printing flag, a list of transactions, one print document and one order modification.
 * Its constructor fills every nested member. Its time stamp is cut to whole tenths of a second
 * both when the object is built and whenever the property is set, including during
 * deserialization.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "TRRESPONSE", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class TRResponse
    {
        [XmlAttribute(AttributeName = "error_code")] [JsonProperty(PropertyName = "error_code", Required = Required.Default)]
        public int ErrorCode { get; set; }

        [XmlAttribute(AttributeName = "err_text")] [JsonProperty(PropertyName = "err_text", Required = Required.Default)]
        public string ErrorText { get; set; }

        /// <summary>
        /// The initializer stamps each new response with the local time at construction, already
        /// truncated by RoundDateTimeStamp.
        /// </summary>
        private DateTime dateTimeStamp = RoundDateTimeStamp(DateTime.Now);
        [XmlAttribute(AttributeName = "dts")] [JsonProperty(PropertyName = "dts", Required = Required.Default)]
        public DateTime DateTimeStamp
        {
            get { return dateTimeStamp; }
            set { dateTimeStamp = RoundDateTimeStamp(value); }
        }

        [XmlAttribute(AttributeName = "placeid")] [JsonProperty(PropertyName = "placeid", Required = Required.Default)]
        public string PlaceId { get; set; }

        [XmlAttribute(AttributeName = "call_after_printing")]
        [JsonProperty(PropertyName = "call_after_printing", Required = Required.Default)]
        public bool IsCallAfterPrinting { get; set; }

        /// <summary>
        /// XmlElement on a list writes each transaction as a repeated TRANSACTION element directly
        /// under the root with no wrapper, while JSON writes one TRANSACTIONS array.
        /// </summary>
        [XmlElement(ElementName = "TRANSACTION")]
        [JsonProperty(PropertyName = "TRANSACTIONS", Required = Required.Default)]
        public List<Transaction> Transactions { get; set; }

        [XmlElement(ElementName = "PRINTDOCUMENT")] [JsonProperty(PropertyName = "PRINTDOCUMENT", Required = Required.Default)]
        public PrintDocument PrintDocument { get; set; }

        [XmlElement(ElementName = "MODIFYORDER")] [JsonProperty(PropertyName = "MODIFYORDER", Required = Required.Default)]
        public ModifyOrder ModifyOrder { get; set; }

        /// <summary>
        /// Non-null defaults mean a fresh response serializes with PRINTDOCUMENT and MODIFYORDER
        /// elements present.
        /// </summary>
        public TRResponse()
        {
            Transactions = new List<Transaction>();
            PrintDocument = new PrintDocument();
            ModifyOrder = new ModifyOrder();

        }

        /// <summary>
        /// A tick is 100 nanoseconds, so 1,000,000 ticks are 0.1 s. Subtracting the remainder
        /// truncates rather than rounds: for example, 12:00:00.1999999 becomes 12:00:00.1000000.
        /// The Kind of the input is kept.
        /// </summary>
        private static DateTime RoundDateTimeStamp(DateTime dt)
        {
            // Округляем до десятых долей секунды
            return new DateTime(dt.Ticks - (dt.Ticks % 1000000L), dt.Kind); 
        }
    }
}
