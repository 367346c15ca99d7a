/*
 * Payment line that inherits uni, line_guid and state from Rk7CheckItem. It adds Interface
 * references, an amount, a card code, external transaction info, a transaction status, a seat and
 * a deleted flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7PayItem", Namespace = "")]
    public class Rk7PayItem : Rk7CheckItem
    {
        public Rk7PayItem()
        {
            Interfaces = new List<Rk7RefItemBase>();
            // TransactionStatus starts at None, so an element without that attribute deserializes
            // to None. State is already Opened from Rk7CheckItem.
            TransactionStatus = Rk7TransactionStatusTypeEnum.None;
        }

        /// <summary>
        /// A payment holds a list written as repeated Interface elements, unlike the single
        /// Interface of Rk7DiscountItem.
        /// </summary>
        [XmlElement("Interface")]
        public List<Rk7RefItemBase> Interfaces { get; set; }

        [XmlAttribute("amount")]
        public int Amount { get; set; }

        [XmlAttribute("cardCode")]
        public string CardCode { get; set; }

        [XmlAttribute("extTransactionInfo")]
        public string ExtTransactionInfo { get; set; }

        [XmlAttribute("TransactionStatus")]
        public Rk7TransactionStatusTypeEnum TransactionStatus { get; set; }

        [XmlAttribute("seat")]
        public int Seat { get; set; }

        /// <summary>
        /// Stored in IsDeleted but read from and written to the deleted attribute.
        /// </summary>
        [XmlAttribute("deleted")]
        public bool IsDeleted { get; set; }
    }
}
