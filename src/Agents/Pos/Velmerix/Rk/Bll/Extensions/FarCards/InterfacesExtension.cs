namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    /// <summary>
    /// Представляет функциональность расширения <see cref="IEnumerable{Interface}"/>
    /// </summary>
    public static class InterfacesExtension
    {
        /// <summary>
        /// Получает флаг корректности подключения.
        /// </summary>
        /// <param name="values"><see cref="IEnumerable{Interface}"/> в котором осуществляется проверка корректности.</param>
        /// <param name="farCards"><see cref="FarCardsInfo"/>.</param>
        /// <returns>Флаг, <strong>True</strong> - корректно, <strong>False</strong> - ошибочно.</returns>
        public static Boolean IsCorrectInterface(this IEnumerable<Interface> values, FarCardsInfo farCards)
        {
            // Needs at least one interface whose type equals the configured name, ignoring case,
            // and whose code equals the configured interface code. An empty list gives false.
            return values.Any(
                (i) => String.Equals(
                           i.Type, farCards.PdsInterfaceTypeName, StringComparison.OrdinalIgnoreCase)
                       && i.FcInterface == farCards.PdsInterface.Code);
        }
    }
}
