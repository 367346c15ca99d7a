/*
 * Snapshots an order's cash state into an immutable command that can be written to logs as a
 * compact summary.
 */
using System;
using System.Text;
using Agents.Pos.Core.Commands.DataContracts;
using Agents.Pos.Core.StoredItems;

namespace Agents.Pos.Core.Commands
{
    public class CreateOrUpdateOrderCommand : IOrderCommand
    {
        /// <summary>
        /// Reads every value from cashState, so a null cashState throws NullReferenceException. The
        /// table and order numbers become strings through ToString, and the item array is stored as
        /// given.
        /// </summary>
        public CreateOrUpdateOrderCommand(OrderCashState cashState)
        {
            OrderId = cashState.OrderId;
            SumAfterDiscount = cashState.SumAfterDiscount;
            Sum = cashState.Sum;
            RestarauntSectionName = cashState.RestarauntSectionName;
            TableNumber = cashState.TableNumber.ToString();
            Number = cashState.Number.ToString();
            FiscalChequeNumber = cashState.FiscalChequeNumber;
            GuestsCount = cashState.GuestsCount;
            WaiterName = cashState.WaiterName;
            CashierName = cashState.CashierName;
            OpenTime = cashState.OpenTime;
            PrepaySum = cashState.PrepaySum;
            Items = cashState.Items;
        }

        public Guid OrderId { get; }
        public decimal SumAfterDiscount { get; }
        public decimal Sum { get; }
        public OrderItem[] Items { get; }
        public string RestarauntSectionName { get; }
        public string TableNumber { get; }
        public string Number { get; }
        public int? FiscalChequeNumber { get; }
        public int GuestsCount { get; }
        public string WaiterName { get; }
        public string CashierName { get; }
        public DateTimeOffset OpenTime { get; }
        public decimal PrepaySum { get; }

        /// <summary>
        /// Bracketed text fields make empty or padded strings visible in logs, and a null
        /// FiscalChequeNumber prints as nothing after its label. Items are reported only as a
        /// count, 0 when Items is null. The output is two lines: for example, after the OpenTime
        /// line it ends with "Items: 3" and a trailing line break.
        /// </summary>
        public override string ToString()
        {
            return new StringBuilder()
                .Append($"Id:{OrderId}")
                .Append($" Sum:{Sum}")
                .Append($" SumAfterDiscount:{SumAfterDiscount}")
                .Append($" PrepaySum:{PrepaySum}")
                .Append($" RestarauntSectionName:[{RestarauntSectionName}]")
                .Append($" TableNumber:[{TableNumber}]")
                .Append($" Number:[{Number}]")
                .Append($" FiscalChequeNumber:{FiscalChequeNumber}")
                .Append($" GuestsCount:{GuestsCount}")
                .Append($" WaiterName:[{WaiterName}]")
                .Append($" CashierName:[{CashierName}]")
                .AppendLine($" OpenTime:{OpenTime}")
                .AppendLine($"Items: {Items?.Length ?? 0}")
                .ToString();
        }
    }
}
