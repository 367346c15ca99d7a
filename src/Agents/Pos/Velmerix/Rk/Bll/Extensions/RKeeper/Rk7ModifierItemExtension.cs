/*
 * Converts a modifier line into a dish item whose consumables, discounts, nested modifiers and
 * voids are all null.
 */
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper {
    public static class Rk7ModifierItemExtension {
        public static Rk7DishItem ToRk7DishItem(this Rk7ModificatorItem value) {
            if (value == null)
                return null;

            // Count is multiplied by 1000 for both Quantity and SourceQuantity, so a Count of 2
            // gives 2000 in each.
            return new Rk7DishItem {
                Code            = value.Code,
                Consums         = null,
                Discounts       = null,
                Guid            = value.Guid,
                Id              = value.Id,
                Modificators    = null,
                Name            = value.Name,
                Price           = value.Price,
                Quantity        = value.Count * 1000,
                State           = value.State,
                Uni             = value.Uni,
                Voids           = null,
                LineGuid        = value.LineGuid,
                SourceQuantity  = value.Count * 1000,
            };
        }
    }
}
