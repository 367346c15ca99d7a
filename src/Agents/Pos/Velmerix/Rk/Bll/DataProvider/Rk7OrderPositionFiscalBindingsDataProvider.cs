/*
 * Works out which fiscal currency code each position of an order is bound to by asking the RK7 XML
 * interface to calculate the order. A first CalcOrder2 call without payments returns the positions
 * and the available payments, and every position starts with the default code. For the first and
 * second codes from settings, a further call applies the matching payment and returns bindings
 * that overwrite FrCode on the matching positions. The second code's pass runs last, so its
 * bindings win wherever both passes bind a position.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Agents.Pos.Common.DataProvider;
    using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Bll.Xml;
    using Module.Rk7XmlInterface.Client;
    using Module.Rk7XmlInterface.Client.Dto.Request;
    using Module.Rk7XmlInterface.Client.Dto.Response;
    using NLog;

    public class Rk7OrderPositionFiscalBindingsDataProvider
        : IFilteredDataProvider<IList<OrderPositionFiscalBindingResult>, string>
    {
        private readonly Rk7XmlInterfaceClient rk7Client;

        private readonly RkAppSettings settings;

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public Rk7OrderPositionFiscalBindingsDataProvider(RkAppSettings settings)
        {
            this.settings = settings;
            // The client is built once from the settings and reused for every call this provider
            // makes.
            this.rk7Client = Rk7ClientFactory.Create(settings.RkeeperXmlInterface);
        }

        /// <summary>
        /// The filter is the order guid. An error text from any call is thrown as an exception.
        /// </summary>
        public async Task<IList<OrderPositionFiscalBindingResult>> GetFilteredDataAsync(string filter)
        {
            var rk7Request = Rk7XmlInterfaceRequestFactory.CalcOrder2(
                new Rk7OrderCmdItem { Guid = filter },
                null);
            this.logger.Debug($"request: [{XmlSerializerHelper.Current.SerializeToXml(rk7Request.RequestQueryPacket)}]");
            var result = await this.rk7Client.CallAsync<Rk7QueryResultCalcOrder2>(rk7Request);
            this.logger.Debug($"response: [{XmlSerializerHelper.Current.SerializeToXml(result)}]");
            if (!string.IsNullOrWhiteSpace(result.ErrorText))
            {
                throw new Exception(result.ErrorText);
            }

            // Each position is converted with the order guid, and its code is then set to the
            // default, so every position has a code even if no later binding matches it.
            var orderPositions = result.Order.Sessions.GetOrderPositions(null)
                .Select(op => op.ToOrderPositionBindingResult(filter))
                .Select(
                    ob =>
                        {
                            // The "B" format gives the braced form, for example
                            // {00000000-0000-0000-0000-000000000000}, which is later compared
                            // case-insensitively with payment and binding guids.
                            ob.FrCode = this.settings.Rkeeper.FiscalCalcCurrencyDefaultGuid.ToString("B");
                            return ob;
                        })
                .ToList();
            // The first pass is skipped when its code equals the default, because every position
            // already carries that code.
            if (this.settings.Rkeeper.FiscalCalcCurrencyDefaultGuid != this.settings.Rkeeper.FiscalCalcCurrencyGuid1)
            {
                await
                    this.ProcessFrRequest(
                        filter,
                        result.Payments,
                        this.settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B"),
                        orderPositions);
            }

            // The second pass always runs, even when its code equals the default or the first
            // code.
            await
                this.ProcessFrRequest(
                    filter,
                    result.Payments,
                    this.settings.Rkeeper.FiscalCalcCurrencyGuid2.ToString("B"),
                    orderPositions);

            return orderPositions;
        }

        private async Task ProcessFrRequest(
            string orderGuid,
            IEnumerable<Rk7PayCmdItem> potentialPayments,
            string frCode,
            IList<OrderPositionFiscalBindingResult> orderPositions)
        {
            this.logger.Info($"Processing positions for order [{orderGuid}] fiscal registrar [{frCode}]");
            try
            {
                // The payment is matched to the code case-insensitively. If the order has no such
                // payment, the positions keep their current codes.
                var payment = potentialPayments.FirstOrDefault(p => string.Equals(frCode, p.Guid, StringComparison.OrdinalIgnoreCase));
                if (payment == null)
                {
                    this.logger.Debug($"Payments collection not contains fiscal currency:{frCode}");
                    return;
                }

                var rk7Request = Rk7XmlInterfaceRequestFactory.CalcOrder2(
                    new Rk7OrderCmdItem { Guid = orderGuid },
                    new List<Rk7PayCmdItem> { payment });
                this.logger.Debug($"request fr [{frCode}] [{XmlSerializerHelper.Current.SerializeToXml(rk7Request.RequestQueryPacket)}]");
                var result = await this.rk7Client.CallAsync<Rk7QueryResultCalcOrder2>(rk7Request);
                this.logger.Debug($"response fr [{frCode}] [{XmlSerializerHelper.Current.SerializeToXml(result)}]");
                if (!string.IsNullOrWhiteSpace(result.ErrorText))
                {
                    throw new Exception(result.ErrorText);
                }

                // Only bindings for this code are applied. A binding whose Uni matches no position
                // is ignored, and if several positions share a Uni, only the first is updated.
                foreach (var binding in result.Bindings.Where(b => string.Equals(b.CurrencyGuid, frCode, StringComparison.OrdinalIgnoreCase)))
                {
                    var orderPosition = orderPositions.FirstOrDefault(op => op.Uni == binding.Uni);
                    if (orderPosition != null)
                    {
                        // The binding's own CurrencyGuid is stored, so its letter case may differ
                        // from frCode.
                        orderPosition.FrCode = binding.CurrencyGuid;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so a failure in either pass aborts the whole
                // lookup and no partial list is returned.
                this.logger.Error(ex);
                throw;
            }
        }
    }
}
