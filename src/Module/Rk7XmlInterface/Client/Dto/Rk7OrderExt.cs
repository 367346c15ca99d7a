/*
 * Rk7Order extended with basicSum and nationalSum attributes. As a root element it reads and
 * writes under the exact name RK7OrderExt.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("RK7OrderExt", Namespace = "")]
    public class Rk7OrderExt : Rk7Order
    {
        [XmlAttribute("basicSum")]
        public int BasicAmount { get; set; }

        [XmlAttribute("nationalSum")]
        public int NationalAmount { get; set; }
    }
}
