/*
 * Maps order line bindings from the RKeeper calculation response into position records tied to an
 * order, one at a time or as a list. It also turns a line binding into a fiscal binding result
 * keyed by the same order identifier.
 */
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper {
    public static class Rk7CalcOrder2LineBindingExtension {
        public static OrderPositionInfo ToOrderPositionInfo(this Rk7CalcOrder2LineBinding value, string orderGuid, RkeeperInfo rKeeperSettings) {
            if (value == null)
                return null;

            // Amount and Quantity are cast to decimal, and the line's currency identifier is
            // stored as FrGuid.
            var position = new OrderPositionInfo() {
                OrderGuid = orderGuid,
                Uni = value.Uni,
                Amount = (decimal)value.Amount,
                FrGuid = value.CurrencyGuid,
                Guid = value.LineGuid,
                Quantity = (decimal)value.Quantity,
            };
            return position;
        }

        public static IList<OrderPositionInfo> ToOrderPositions(this IEnumerable<Rk7CalcOrder2LineBinding> values, string orderGuid, RkeeperInfo rKeeperSettings) {
            // An empty input yields a fresh empty list, not null. A null element in a non-empty
            // input becomes a null entry, because the per-item mapping returns null for it.
            if (!values.Any())
                return new List<OrderPositionInfo>();

            return values.Select(b => b.ToOrderPositionInfo(orderGuid,rKeeperSettings)).ToList();
        }

        public static OrderPositionFiscalBindingResult ToOrderPositionFiscalBindingResult(this Rk7CalcOrder2LineBinding value, string orderGuid) {
            if (value == null)
                return null;

            // CurrencyGuid goes into FrCode here, whereas ToOrderPositionInfo puts it into FrGuid.
            return new OrderPositionFiscalBindingResult {
                OrderGuid       = orderGuid,
                Guid            = value.LineGuid,
                Uni             = value.Uni,
                FrCode          = value.CurrencyGuid,
            };
        }
    }
}
