/*
 * Reads an order's progress from its ChequeStateEnum and builds the POS API Order from the order
 * and its positions. The totals come from the positions, and the items are converted by
 * OrderPositionInfoExtension.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using global::Pos.Api.v2.Contracts;

    using Order = global::Pos.Api.v2.Contracts.Order;

    public static class OrderInfoExtension
    {
        public static Boolean IsClosed(this OrderInfo value) { return value.State == ChequeStateEnum.CloseComplete; }

        /// <summary>
        /// The &gt;= checks depend on the numeric order of ChequeStateEnum: every state declared at
        /// or after OrderingPrinted counts as having a precheque.
        /// </summary>
        public static Boolean HasPrecheque(this OrderInfo value) { return value.State >= ChequeStateEnum.OrderingPrinted; }

        /// <summary>
        /// Likewise every state at or after OrderingPays counts as having payments.
        /// </summary>
        public static Boolean HasPays(this OrderInfo value) { return value.State >= ChequeStateEnum.OrderingPays; }

        public static Order ToOrder(this OrderInfo value, String waiterName, IList<OrderPositionInfo> values)
        {
            if (value == null) return null;

            var order = new Order
                        {
                            Id = new Guid(value.Guid), 
                            Sum = values.Sum(op => op.Amount),
                            SumAfterDiscount = values.Sum(
                                op => op.AfterDiscountAmount ?? Decimal.Zero),
                            CashierName = value.CashierName, 
                            FiscalChequeNumber = value.FiscalChequeNumber, 
                            GuestsCount = value.GuestCount ?? 0,
                            Number = value.Number,
                            OpenTime = value.OpenTime ?? DateTimeOffset.Now, 
                            TableNumber = value.TableNumber,
                            WaiterName = waiterName,
                            Items = values.ToOrderItems().ToArray()
                        };
            return order;
        }
    }
}
