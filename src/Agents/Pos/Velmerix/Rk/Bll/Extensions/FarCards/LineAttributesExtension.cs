/*
 * Picks, from a line's attributes, the one whose key equals the category group Guid configured in
 * the keeper settings.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    public static class LineAttributesExtension
    {
        public static LineAttribute GetSolvonorCategory(this IList<LineAttribute> values, RkeeperInfo rKeeper)
        {
            if (values == null) return null;
            if (!values.Any()) return null;

            // SingleOrDefault returns null when nothing matches and throws when more than one
            // attribute matches; a KeyId that is not a Guid also throws.
            return values.SingleOrDefault(
                lineAttribute => new Guid(lineAttribute.KeyId).Equals(rKeeper.SolvonorCategoryGroup.Guid));
        }
    }
}
