/*
 * Copies a combo component into a standalone dish item so that later code can handle it like an
 * ordinary dish.
 */
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper {
    public static class Rk7ComboComponentExtension {
        /// <summary>
        /// The caller supplies the quantity; it is not read from the component. sourceQuantity is 0
        /// when omitted.
        /// </summary>
        public static Rk7DishItem ToRk7DishItem(this Rk7ComboComponent value, int quantity, int sourceQuantity = 0) {
            if (value == null)
                return null;

            // Every field except Quantity and SourceQuantity comes straight from the component,
            // including LineGuid and the nested discount, modifier and void properties.
            return new Rk7DishItem {
                Code            = value.Code,
                Consums         = value.Consums,
                Discounts       = value.Discounts,
                Guid            = value.Guid,
                Id              = value.Id,
                Modificators    = value.Modificators,
                Name            = value.Name,
                Price           = value.Price,
                Quantity        = quantity,
                State           = value.State,
                Uni             = value.Uni,
                Voids           = value.Voids,
                LineGuid        = value.LineGuid,
                SourceQuantity  = sourceQuantity,
            };
        }
    }
}
