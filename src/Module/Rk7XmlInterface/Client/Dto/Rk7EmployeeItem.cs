/*
 * Employee reference: a reference item extended with a Role child element, which Rk7Order uses for
 * Creator and Waiter; a null Role writes no element.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7EmployeeItem", Namespace = "")]
    public class Rk7EmployeeItem : Rk7RefItemBase
    {
        [XmlElement("Role")]
        public Rk7RefItemBase Role { get; set; }
    }
}
