using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// Перечень справочников
    /// </summary>
    [Serializable]
    public enum Rk7ReferenceEnum
    {
        [XmlEnum(Name = "")] None = 0,

        /// <summary>
        /// Цены
        /// </summary>
        [XmlEnum(Name = "Prices")] Prices = 1,

        /// <summary>
        /// Элементы меню
        /// </summary>
        [XmlEnum(Name = "MenuItems")] MenuItems = 2,

        /// <summary>
        /// Группы классификатора
        /// </summary>
        [XmlEnum(Name = "ClassificatorGroups")] ClassificatorGroups = 3,

        /// <summary>
        /// Группы денежных средств
        /// </summary>
        [XmlEnum(Name = "CashGroups")] CashGroups = 4,

        /// <summary>
        /// Валюты
        /// </summary>
        [XmlEnum(Name = "Currencies")] Currencies = 5,

        /// <summary>
        /// То же, что <see cref="Currencies"/>
        /// </summary>
        [XmlIgnore] Currency = Currencies,

        /// <summary>
        /// Причины инкассации/внесения
        /// </summary>
        [XmlEnum(Name = "DepositCollectReasons")] DepositCollectReasons = 6,

        /// <summary>
        /// Устройства
        /// </summary>
        [XmlEnum(Name = "Devices")] Devices = 7,

        /// <summary>
        /// Алгоритмы кешбэка
        /// </summary>
        [XmlEnum(Name = "McrAlgorithms")] McrAlgorithms = 8,

        /// <summary>
        /// Рестораны
        /// </summary>
        [XmlEnum(Name = "Restaurants")] Restaurants = 9,

        /// <summary>
        /// Группы прав
        /// </summary>
        [XmlEnum(Name = "RightGroups")] RightGroups = 10,

        /// <summary>
        /// Права
        /// </summary>
        [XmlEnum(Name = "Rights")] Rights = 11,

        /// <summary>
        /// Роли
        /// </summary>
        [XmlEnum(Name = "Roles")] Roles = 12,

        /// <summary>
        /// Схемы оборудования
        /// </summary>
        [XmlEnum(Name = "MaketSchemes")] MaketSchemes = 13,

        /// <summary>
        /// Детали схем оборудования
        /// </summary>
        [XmlEnum(Name = "MaketSchemeDetails")] MaketSchemeDetails = 14,

        /// <summary>
        /// Типы скидок
        /// </summary>
        [XmlEnum(Name = "DiscountTypes")] DiscountTypes = 15,
        
        /// <summary>
        /// Список категорий меню
        /// </summary>
        [XmlEnum(Name = "CategList")] CategList = 16,
        
        /// <summary>
        /// Скидки
        /// </summary>
        [XmlEnum(Name = "Discounts")] Discounts = 17,
        
        /// <summary>
        /// Параметры
        /// </summary>
        [XmlEnum(Name = "Parameters")] Parameters = 18,
        
        /// <summary>
        /// Типы бонусов
        /// </summary>
        [XmlEnum(Name = "BonusTypes")] BonusTypes = 19
    }
}
