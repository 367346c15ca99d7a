/*
 * Turns a check item into a fiscal binding result for an order, and classifies the item as combo,
 * modifier or dish by its runtime type.
 */
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper {
    public static class Rk7CheckItemExtension {
        public static OrderPositionFiscalBindingResult ToOrderPositionBindingResult(this Rk7CheckItem value, string orderGuid) {
            if (value == null)
                return null;

            // Uni arrives as a string: blank or whitespace text becomes 0, and any other text goes
            // through int.Parse, which throws on non-numeric text.
            return new OrderPositionFiscalBindingResult {
                OrderGuid   = orderGuid,
                Guid        = value.LineGuid,
                Uni         = string.IsNullOrWhiteSpace(value.Uni) ? 0 : int.Parse(value.Uni),
                Type        = value.GetPositionType(),
            };
        }

        public static string GetPositionType(this Rk7CheckItem value) {
            if (value == null)
                return null;

            // Combo is tested before modifier, and any other check item counts as a dish.
            if (value is Rk7Combo)
                return "combo";
            if (value is Rk7ModificatorItem)
                return "modifier";
            return "dish";
        }
    }
}
