namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Model
{
    using System;
    using System.Linq;

    /// <summary>
    /// Представляет функциональность расширения <see cref="Bll.Model.PriceLimitInfo"/>.
    /// </summary>
    public static class PriceLimitInfoExtension
    {
        /// <summary>
        /// Возвращает, является ли метод модификации процентным.
        /// </summary>
        /// <param name="value">Метод модификации.</param>
        /// <returns><strong>True</strong>, если процентный, <strong>False</strong> - иначе.</returns>
        public static Boolean IsModifierPercent(this Bll.Model.PriceLimitInfo value)
        {
            if (value == null) return false;
            if (String.IsNullOrWhiteSpace(value.Modifiers)) return false;

            // A case-sensitive substring check, so "pmPercent" anywhere in the modifier string
            // counts.
            return value.Modifiers.Contains("pmPercent");
        }
    }
}
