/*
 * Maps one face value of a currency. It is read as a TCurrencyFaceValue entry of the parent
 * currency's RIChildItems list and uses a root element named after the class only when serialized
 * on its own. Besides the payment form code, it carries a whole-number face value and the
 * flattened VisualType_ display attributes.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Номиналы валюты
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = nameof(Rk7ReferenceItemCurrencyFaceValue), Namespace = "")]
    public class Rk7ReferenceItemCurrencyFaceValue : Rk7ReferenceItemHierarchyBaseNonVisual
    {
        #region Атрибуты

        /// <summary>
        /// Код формы оплаты
        /// </summary>
        [XmlAttribute(AttributeName = "Currency")]
        public int Currency { get; set; }

        /// <summary>
        /// Parsed as Int32, so the attribute text must be a whole number.
        /// </summary>
        [XmlAttribute(AttributeName = "FaceValue")]
        public int FaceValue { get; set; }

        #region VisualType

        [XmlAttribute(AttributeName = "VisualType_Image")]
        public long VisualTypeImage { get; set; }

        [XmlAttribute(AttributeName = "VisualType_BColor")]
        public long VisualTypeBackColor { get; set; }

        [XmlAttribute(AttributeName = "VisualType_TextColor")]
        public long VisualTypeTextColor { get; set; }

        /// <summary>
        /// HideFromKWorkbench
        /// </summary>
        [XmlAttribute(AttributeName = "VisualType_Flags")]
        public string VisualTypeFlags { get; set; }

        #endregion

        #endregion
    }
}
