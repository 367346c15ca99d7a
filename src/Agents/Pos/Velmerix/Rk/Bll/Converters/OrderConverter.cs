/*
 * Builds an API Order from a cheque's data. Items come from OrderLinesConverter, and the order
 * totals come from line-list extensions that use the fast-food, table-service and
 * bonus-as-discount settings. The waiter name is read from the cheque first and falls back to a
 * lookup in the order-list data provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Module.Rk7XmlInterface.Client.Dto;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Converters
{
    public class OrderConverter
    {
        private readonly RkAppSettings settings;
        private readonly IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> orderListDataProvider;
        private readonly OrderLinesConverter linesConverter;

        /// <summary>
        /// A StartService earlier than this date is treated as unset, and the cheque's generation
        /// time is used instead.
        /// </summary>
        private static readonly DateTime EmptyDate = new DateTime(1900, 1, 1);

        /// <summary>
        /// Constructors
        /// </summary>
        public OrderConverter(RkAppSettings settings, IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> orderListDataProvider, OrderLinesConverter linesConverter)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.orderListDataProvider = orderListDataProvider ?? throw new ArgumentNullException(nameof(orderListDataProvider));
            this.linesConverter = linesConverter ?? throw new ArgumentNullException(nameof(linesConverter));
        }

        /// <summary>
        /// Returns null when the cheque has no ChequeData.
        /// </summary>
        public Order ToOrder(Cheque cheque)
        {
            var chequeData = cheque.ChequeData;
            if (chequeData == null)
                return null;

            // The cashier is the first person whose code differs from the table-service XML user
            // code, or null if there is none. A blank guest count gives 0, while non-numeric text
            // makes int.Parse throw. OrderGuid must be a valid Guid string. Both time values get a
            // fixed +03:00 offset.
            var order = new Order
            {
                Items = linesConverter.ToOrderItems(chequeData.Lines),
                CashierName = chequeData.Persons.FirstOrDefault(p => !string.Equals(p.Code, settings.TsMode.XmlUser.Code.ToString(), StringComparison.OrdinalIgnoreCase))?.Name,
                GuestsCount = string.IsNullOrWhiteSpace(chequeData.GuestCount) ? 0 : int.Parse(chequeData.GuestCount),
                Number = chequeData.OrderNumber,
                TableNumber = chequeData.TableName,
                Id = new Guid(chequeData.OrderGuid),
                FiscalChequeNumber = !String.IsNullOrWhiteSpace(chequeData.FiscalDocumentNumber) ? int.Parse(chequeData.FiscalDocumentNumber) : (int?)null,
                OpenTime = (chequeData.StartService < EmptyDate) ? new DateTimeOffset(cheque.GeneratedDateTime, new TimeSpan(3, 0, 0)) : new DateTimeOffset(chequeData.StartService, new TimeSpan(3, 0, 0)),
                Sum = chequeData.Lines.GetSourceAmount(),
                SumAfterDiscount = chequeData.Lines.GetCashboxAmount(settings.FfMode, settings.TsMode, settings.BonusAsDiscount),
                WaiterName = GetWaiterName(cheque.ChequeData)
            };

            return order;
        }

        /// <summary>
        /// Differs from ToOrder in four ways: items use ToOrderItems2Fr, the cashier is simply the
        /// first person, the open time is always StartService, and the mode settings come from the
        /// parameters instead of the stored settings. No waiter name is set.
        /// </summary>
        private Order ToOrder2Fr(Cheque cheque, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            var chequeData = cheque.ChequeData;
            if (chequeData == null)
                return null;

            var order = new Order
            {
                Items = linesConverter.ToOrderItems2Fr(chequeData.Lines),
                CashierName = chequeData.Persons.FirstOrDefault()?.Name,
                GuestsCount = string.IsNullOrWhiteSpace(chequeData.GuestCount) ? 0 : int.Parse(chequeData.GuestCount),
                Number = chequeData.OrderNumber,
                TableNumber = chequeData.TableName,
                Id = new Guid(chequeData.OrderGuid),
                FiscalChequeNumber = !String.IsNullOrWhiteSpace(chequeData.FiscalDocumentNumber) ? int.Parse(chequeData.FiscalDocumentNumber) : (int?)null,
                OpenTime = new DateTimeOffset(chequeData.StartService, new TimeSpan(3, 0, 0)),
                Sum = chequeData.Lines.GetSourceAmount(),
                SumAfterDiscount = chequeData.Lines.GetCashboxAmount(ffMode, tsMode, bonusAsDiscount)
            };

            return order;
        }

        /// <summary>
        /// The data provider is queried by OrderGuid only when the cheque data yields no waiter
        /// name.
        /// </summary>
        internal string GetWaiterName(ChequeData chequeData)
        {
            return chequeData.GetWaiterName() ?? orderListDataProvider.GetWaiterName(chequeData.OrderGuid);
        }
    }
}
