namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    using System;

    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    /// <summary>
    /// Представляет функциональность расширения <see cref="GetCardInfoExParam"/>.
    /// </summary>
    public static class GetCardInfoExParamExtension
    {
        /// <summary>
        /// Получает, содержит ли запрос характеристики специальной команды или карты.
        /// </summary>
        /// <param name="value"><see cref="GetCardInfoExParam"/> в котором происходит проверка специальности.</param>
        /// <returns>
        /// Флаг, <strong>True</strong> - специальная команда или карта, <strong>False</strong> - обычная карта.
        /// </returns>
        public static Boolean IsSpecialCommandOrCard(this GetCardInfoExParam value)
        {
            if (value == null) return false;

            // A negative card number marks a special command or card. Zero, positive numbers and a
            // null request are treated as an ordinary card.
            return value.Card < 0L;
        }
    }
}
