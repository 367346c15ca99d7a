/*
 * Defines the RK7Query root element, which wraps exactly one command in an RK7CMD child element.
 * The property is typed as the base class Rk7CmdBase, so XmlSerializer writes the concrete command
 * under RK7CMD with an xsi:type attribute naming the derived class.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    // XmlSerializer can only write derived types that it knows in advance, so every concrete
    // command class and every closed SetRefData type (one per reference item type) is listed here.
    // Serializing a query whose command type is not listed makes XmlSerializer throw
    // InvalidOperationException. Adding a new command class, or a SetRefData over a new reference
    // item type, therefore needs a matching XmlInclude line here.
    [Serializable]
    [XmlSerializerFormat]
    [XmlRootAttribute(ElementName = "RK7Query", Namespace = "")]
    [XmlInclude(typeof (Rk7CmdGetOrder))]
    [XmlInclude(typeof (Rk7CmdGetOrderList))]
    [XmlInclude(typeof (Rk7CmdGetRefData))]
    [XmlInclude(typeof (Rk7CmdSaveOrder))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemBonusType>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemCashGroup>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemCashStation>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemCategListItem>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemClassificatorGroup>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemCurrency>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemDepositCollectReason>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemDevice>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemDiscount>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemDiscountDetail>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemDiscountType>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemMaketScheme>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemMaketSchemeDetail>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemMcrAlgorithm>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemMenuItem>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemParameter>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemParameterException>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemPrice>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemRestaurant>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemRight>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemRightGroup>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemRole>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemServiceCheck>))]
    [XmlInclude(typeof (Rk7CmdSetRefData<Rk7ReferenceItemServiceScheme>))]
    [XmlInclude(typeof (Rk7CmdCalcOrder2))]
    [XmlInclude(typeof (Rk7CmdPayOrder))]
    public class Rk7Query
    {
        /// <summary>
        /// Рабочая команда
        /// </summary>
        [XmlElementAttribute(ElementName = "RK7CMD")]
        public Rk7CmdBase Rk7Cmd { get; set; }
    }
}
