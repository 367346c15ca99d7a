/*
 * Maps a reason for cash and card deposits and withdrawals from the reference data. It holds the
 * comments for each direction, prompts such as name input and prepayment, and accounting and
 * transaction codes, all read as flat XML attributes, with the VisualType_ attributes flattened
 * alongside. Missing attributes keep their defaults, so an absent comment is null rather than
 * empty.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = nameof(Rk7ReferenceItemDepositCollectReason), Namespace = "")]
    public class Rk7ReferenceItemDepositCollectReason : Rk7ReferenceItemHierarchyBaseNonVisual
    {
        #region Атрибуты

        /// <summary>
        /// An integer code with no range check by the serializer.
        /// </summary>
        [XmlAttribute(AttributeName = "AccountingPlace")]
        public int AccountingPlace { get; set; }

        /// <summary>
        /// Комментарий к внесению по безналу
        /// </summary>
        [XmlAttribute(AttributeName = "CardDeposit")]
        public string CardDeposit { get; set; }

        /// <summary>
        /// Комментарий к выемке по безналу
        /// </summary>
        [XmlAttribute(AttributeName = "CardWithdrawal")]
        public string CardWithdrawal { get; set; }

        /// <summary>
        /// Комментарий к внесению
        /// </summary>
        [XmlAttribute(AttributeName = "CashIn")]
        public string CashIn { get; set; }

        /// <summary>
        /// Комментарий к выемке
        /// </summary>
        [XmlAttribute(AttributeName = "CashOut")]
        public string CashOut { get; set; }

        /// <summary>
        /// An Int32 attribute read as is. Text that does not parse fails the whole read.
        /// </summary>
        [XmlAttribute(AttributeName = "COT")]
        public int Cot { get; set; }

        /// <summary>
        /// HideFromKWorkbench
        /// </summary>
        [XmlAttribute(AttributeName = "Flags")]
        public string Flags { get; set; }

        /// <summary>
        /// Free text taken verbatim from the attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "Format")]
        public string Format { get; set; }

        /// <summary>
        /// Запрашивать фамилию И.О.
        /// </summary>
        [XmlAttribute(AttributeName = "InputName")]
        public bool IsInputName { get; set; }

        [XmlAttribute(AttributeName = "LateDeleteMarkup")]
        public int LateDeleteMarkup { get; set; }

        /// <summary>
        /// Предоплата
        /// </summary>
        [XmlAttribute(AttributeName = "Prepay")]
        public bool IsPrepay { get; set; }

        /// <summary>
        /// Int64, unlike the Int32 RightLvl on currencies, so values beyond Int32.MaxValue are
        /// accepted here.
        /// </summary>
        [XmlAttribute(AttributeName = "RightLvl")]
        public long RightLevel { get; set; }

        [XmlAttribute(AttributeName = "TransactionCode")]
        public int TransactionCode { get; set; }

        [XmlAttribute(AttributeName = "TransmitSpent")]
        public bool IsTransmitSpent { get; set; }

        /// <summary>
        /// UndistrMarkup and LateDeleteMarkup above are independent integers, and nothing here
        /// relates them.
        /// </summary>
        [XmlAttribute(AttributeName = "UndistrMarkup")]
        public int UndistrMarkup { get; set; }

        #region VisualType

        /// <summary>
        /// The image and colours are Int64 to hold the whole value, and the flags stay a string.
        /// </summary>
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
