/*
 * Plain XML-serializable record with five properties, each mapped to an attribute of a root
 * element named Rk7CalcOrder2LineBinding with no namespace. The int values are written even when
 * they are zero, and null strings are left out.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7CalcOrder2LineBinding", Namespace = "")]
    public class Rk7CalcOrder2LineBinding
    {
        [XmlAttribute("amount")]
        public int Amount { get; set; }

        [XmlAttribute("quantity")]
        public int Quantity { get; set; }

        [XmlAttribute("line_guid")]
        public string LineGuid { get; set; }

        [XmlAttribute("uni")]
        public int Uni { get; set; }

        [XmlAttribute("currency_guid")]
        public string CurrencyGuid { get; set; }
    }
}
