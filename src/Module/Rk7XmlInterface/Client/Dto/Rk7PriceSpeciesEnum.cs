/*
 * Maps price kinds to ps-prefixed strings, so each member is serialized by its XmlEnum name rather
 * than its C# name.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Вид цены
    /// </summary>
    [Serializable]
    public enum Rk7PriceSpeciesEnum
    {
        /// <summary>
        /// As value 0, this is the default, so an unset field is written as psNone.
        /// </summary>
        [XmlEnum(Name = "psNone")] None = 0,

        [XmlEnum(Name = "psDish")] Dish = 1,

        [XmlEnum(Name = "psConsumation")] Consumation = 2,

        [XmlEnum(Name = "psBonus")] Bonus = 3,

        [XmlEnum(Name = "psModifier")] Modifier = 4,

        [XmlEnum(Name = "psModifierCombo")] ModifierCombo = 5,

        [XmlEnum(Name = "psLoLimit")] LoLimit = 6
    }
}
