/*
 * Snapshot of an order as the cash register sees it, with totals, items, and table and staff
 * details; IsSimilarTo compares two snapshots field by field.
 */
using System;
using System.Linq;
using Agents.Pos.Core.Commands.DataContracts;

namespace Agents.Pos.Core.StoredItems
{
    public class OrderCashState
    {
        public Guid OrderId { get; set; }
        public decimal SumAfterDiscount { get; set; }
        public decimal Sum { get; set; }
        public OrderItem[] Items { get; set; }

        public string RestarauntSectionName { get; set; }
        public string TableNumber { get; set; }
        public string Number { get; set; }
        public int? FiscalChequeNumber { get; set; }
        public int GuestsCount { get; set; }
        public string WaiterName { get; set; }
        public DateTimeOffset OpenTime { get; set; }
        public string CashierName { get; set; }
        public decimal PrepaySum { get; set; }

        /// <summary>
        /// OrderId is not compared, so snapshots of different orders can still count as similar;
        /// cashState must not be null, since its fields are read without a check.
        /// </summary>
        public bool IsSimilarTo(OrderCashState cashState)
        {
            if (Sum != cashState.Sum)
                return false;
            if (CashierName != cashState.CashierName)
                return false;
            if (SumAfterDiscount != cashState.SumAfterDiscount)
                return false;
            if (RestarauntSectionName != cashState.RestarauntSectionName)
                return false;
            if (TableNumber != cashState.TableNumber)
                return false;
            if (Number != cashState.Number)
                return false;
            if (FiscalChequeNumber != cashState.FiscalChequeNumber)
                return false;
            if (GuestsCount != cashState.GuestsCount)
                return false;
            if (WaiterName != cashState.WaiterName)
                return false;
            if (OpenTime != cashState.OpenTime)
                return false;
            if (PrepaySum != cashState.PrepaySum)
                return false;
            // Two null item arrays count as similar, while null against an empty array does not.
            if (Items == null)
                return cashState.Items == null;
            if (cashState.Items == null || Items.Length != cashState.Items.Length)
                return false;
            // Items are matched by Id, not by position, so [A, B] and [B, A] are similar when each
            // pair is; an item with a repeated Id is compared with the first other item that has
            // the same Id.
            return Items.All(item =>
            {
                var soureceItem = cashState.Items.FirstOrDefault(i => i.Id == item.Id);
                return soureceItem != null && item.IsSimilarTo(soureceItem);
            });
        }
    }
}
