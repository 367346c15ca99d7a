/*
 * Maps a device from the reference data together with its nested parts. The device's own settings
 * are flat XML attributes. Its Details element holds a list of detail items, and its RK7IntfDLLs
 * element holds interface module entries, each an Item with identity and file attributes. License
 * entries form a separate Items list of the same shape. The wrapper classes seed their lists in
 * their constructors, but the device does not create its Details and InterfaceDlls objects, so
 * either one stays null when its element is missing.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = nameof(Rk7ReferenceItemDevice), Namespace = "")]
    public class Rk7ReferenceItemDevice : Rk7ReferenceItemHierarchyBaseNonVisual
    {
        /// <summary>
        /// Null unless the XML has a Details element, so callers must check it before reaching
        /// Items.
        /// </summary>
        [XmlElement(ElementName = "Details")]
        public Rk7ReferenceItemDeviceDetails Details { get; set; }

        /// <summary>
        /// Like Details, this is null when RK7IntfDLLs is absent. When the element is present, the
        /// wrapper's Items list starts out empty even if no Items element follows.
        /// </summary>
        [XmlElement(ElementName = "RK7IntfDLLs")]
        public Rk7ReferenceItemDeviceInterfaceDlls InterfaceDlls { get; set; }

        #region Атрибуты

        /// <summary>
        /// Выполнить операцию закрытия смены в любом случае при выполнении регистрации обязательного закрытия смены
        /// </summary>
        [XmlAttribute(AttributeName = "AlwaysCloseShift")]
        public bool AlwaysCloseShift { get; set; }

        /// <summary>
        /// Расположение в основном меню (от 0 до 8 - в порядке сверху вниз)
        /// </summary>
        [XmlAttribute(AttributeName = "AutoServPosition")]
        public int AutoServPosition { get; set; }

        /// <summary>
        /// Печатать отчет о регистрации ФР в Z-отчете
        /// </summary>
        [XmlAttribute(AttributeName = "ConfReg")]
        public bool IsConfReg { get; set; }

        /// <summary>
        /// Имя файла конфигурации сетевого подключения
        /// </summary>
        [XmlAttribute(AttributeName = "CscLinkIniName")]
        public string CscLinkIniName { get; set; }

        /// <summary>
        /// Логин для сетевого подключения
        /// </summary>
        [XmlAttribute(AttributeName = "CscLinkLogin")]
        public string CscLinkLogin { get; set; }

        /// <summary>
        /// Пароль для сетевого подключения
        /// </summary>
        [XmlAttribute(AttributeName = "CscLinkPassword")]
        public string CscLinkPassword { get; set; }

        /// <summary>
        /// Kept as the raw attribute text. The serializer does not split or validate it.
        /// </summary>
        [XmlAttribute(AttributeName = "CurrenciesOrder")]
        public string CurrenciesOrder { get; set; }

        /// <summary>
        /// Модуль драйвера ФР
        /// </summary>
        [XmlAttribute(AttributeName = "DefIntfDll")]
        public string DefIntfDll { get; set; }

        /// <summary>
        /// DeviceType is text, so unlike the boolean is* attributes below it is not checked against
        /// a fixed set of values.
        /// </summary>
        [XmlAttribute(AttributeName = "DeviceType")]
        public string DeviceType { get; set; }

        [XmlAttribute(AttributeName = "DishXmlAttrs")]
        public string DishXmlAttrs { get; set; }

        [XmlAttribute(AttributeName = "FiscalTest")]
        public bool IsFiscalTest { get; set; }

        /// <summary>
        /// Флаги: EnableBonusCardMask, ConfReg, UCSLink
        /// </summary>
        [XmlAttribute(AttributeName = "Flags")]
        public string Flags { get; set; }

        /// <summary>
        /// The is* attributes are lower-case in the XML and Pascal-cased here. The XmlAttribute
        /// names must keep the exact lower-case spelling because attribute matching is
        /// case-sensitive.
        /// </summary>
        [XmlAttribute(AttributeName = "isCardVal")]
        public bool IsCardVal { get; set; }

        [XmlAttribute(AttributeName = "isDoser")]
        public bool IsDoser { get; set; }

        [XmlAttribute(AttributeName = "isDrawer")]
        public bool IsDrawer { get; set; }

        [XmlAttribute(AttributeName = "isInterface")]
        public bool IsInterface { get; set; }

        [XmlAttribute(AttributeName = "isPrinter")]
        public bool IsPrinter { get; set; }

        [XmlAttribute(AttributeName = "isScales")]
        public bool IsScales { get; set; }

        [XmlAttribute(AttributeName = "isTariff")]
        public bool IsTariff { get; set; }

        [XmlAttribute(AttributeName = "LogAll")]
        public bool IsLogAll { get; set; }

        [XmlAttribute(AttributeName = "LPClassification")]
        public int LpClassification { get; set; }

        [XmlAttribute(AttributeName = "MaxPayTextFormat")]
        public string MaxPayTextFormat { get; set; }

        /// <summary>
        /// Read as Int32, so only whole-number text is accepted.
        /// </summary>
        [XmlAttribute(AttributeName = "MinVersion")]
        public int MinVersion { get; set; }

        /// <summary>
        /// Драйвер ФР
        /// </summary>
        [XmlAttribute(AttributeName = "Module")]
        public string Module { get; set; }

        [XmlAttribute(AttributeName = "ModuleIdent")]
        public int ModuleIdent { get; set; }

        /// <summary>
        /// ModuleNum and ModuleIdent are separate integers. Nothing here links them to the Ident or
        /// ModIdent of the interface DLL items.
        /// </summary>
        [XmlAttribute(AttributeName = "ModuleNum")]
        public int ModuleNumber { get; set; }

        [XmlAttribute(AttributeName = "NonFiscalOnly")]
        public bool IsNonFiscalOnly { get; set; }

        /// <summary>
        /// Номер устройства
        /// </summary>
        [XmlAttribute(AttributeName = "Number")]
        public int Number { get; set; }

        [XmlAttribute(AttributeName = "OrderXML")]
        public bool IsOrderXml { get; set; }

        /// <summary>
        /// Despite the XML in its name, this is an integer attribute, not embedded XML content.
        /// </summary>
        [XmlAttribute(AttributeName = "ReceiptXMLScript")]
        public int ReceiptXmlScript { get; set; }

        [XmlAttribute(AttributeName = "Station")]
        public int Station { get; set; }

        [XmlAttribute(AttributeName = "UCSPreset")]
        public string UcsPreset { get; set; }

        [XmlAttribute(AttributeName = "UnfiscalPayXmlMode")]
        public string UnfiscalPayXmlMode { get; set; }

        #endregion
    }

    /// <summary>
    /// Has no members, so each Item under Details becomes an empty object. Its attributes and
    /// children are dropped on read and not written back, and only the number of items is kept.
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = nameof(Rk7ReferenceItemDeviceDetail), Namespace = "")]
    public class Rk7ReferenceItemDeviceDetail
    {
    }

    /// <summary>
    /// Unlike the other classes, its root name is a literal that differs from the class name, so a
    /// standalone document must use Rk7ReferenceInfoDeviceDetails as its root element.
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceInfoDeviceDetails", Namespace = "")]
    public class Rk7ReferenceItemDeviceDetails
    {
        /// <summary>
        /// Seeds Items so that a Details element with no children yields an empty list.
        /// </summary>
        public Rk7ReferenceItemDeviceDetails()
        {
            Items = new List<Rk7ReferenceItemDeviceDetail>();
        }

        #region Атрибуты

        [XmlArray(ElementName = "Items")]
        [XmlArrayItem(ElementName = "Item")]
        public List<Rk7ReferenceItemDeviceDetail> Items { get; set; }

        #endregion
    }

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = nameof(Rk7ReferenceItemDeviceInterfaceDll), Namespace = "")]
    public class Rk7ReferenceItemDeviceInterfaceDll
    {
        #region Атрибуты

        [XmlAttribute(AttributeName = "Ident")]
        public int Ident { get; set; }

        [XmlAttribute(AttributeName = "LinkServ")]
        public int LinkServ { get; set; }

        /// <summary>
        /// The XML attribute is IntfFile. The property name is spelled out, but the attribute name
        /// is what the serializer matches.
        /// </summary>
        [XmlAttribute(AttributeName = "IntfFile")]
        public string InterfaceFile { get; set; }

        [XmlAttribute(AttributeName = "FileNum")]
        public int FileNum { get; set; }

        [XmlAttribute(AttributeName = "ModIdent")]
        public int ModIdent { get; set; }

        #endregion
    }

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = nameof(Rk7ReferenceItemDeviceInterfaceDlls), Namespace = "")]
    public class Rk7ReferenceItemDeviceInterfaceDlls
    {
        /// <summary>
        /// Seeds Items for the same reason as the details wrapper: a missing Items element leaves
        /// an empty list.
        /// </summary>
        public Rk7ReferenceItemDeviceInterfaceDlls()
        {
            Items = new List<Rk7ReferenceItemDeviceInterfaceDll>();
        }

        #region Атрибуты

        [XmlArray(ElementName = "Items")]
        [XmlArrayItem(ElementName = "Item")]
        public List<Rk7ReferenceItemDeviceInterfaceDll> Items { get; set; }

        #endregion
    }

    /// <summary>
    /// As a standalone document, this type reads and writes a root element named RK7Reference
    /// rather than its class name. Inside the licenses wrapper, each entry is an Item element
    /// instead.
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "RK7Reference", Namespace = "")]
    public class Rk7ReferenceItemDeviceLicense
    {
        #region Атрибуты

        [XmlAttribute(AttributeName = "Ident")]
        public int Ident { get; set; }

        [XmlAttribute(AttributeName = "LicenseTxt")]
        public string LicenseText { get; set; }

        [XmlAttribute(AttributeName = "VerifyNeed")]
        public bool IsVerifyNeed { get; set; }

        [XmlAttribute(AttributeName = "DLLLicKind")]
        public int DllLicenseKind { get; set; }

        /// <summary>
        /// Kept as a string, so no conversion or format check happens during deserialization.
        /// </summary>
        [XmlAttribute(AttributeName = "ExpiresAT")]
        public string ExpiresAt { get; set; }

        #endregion
    }

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = nameof(Rk7ReferenceItemDeviceLicenses), Namespace = "")]
    public class Rk7ReferenceItemDeviceLicenses
    {
        /// <summary>
        /// Seeds Items so the licenses list is empty, not null, when no Items element is present.
        /// </summary>
        public Rk7ReferenceItemDeviceLicenses()
        {
            Items = new List<Rk7ReferenceItemDeviceLicense>();
        }

        #region Атрибуты

        [XmlArray(ElementName = "Items")]
        [XmlArrayItem(ElementName = "Item")]
        public List<Rk7ReferenceItemDeviceLicense> Items { get; set; }

        #endregion
    }
}
