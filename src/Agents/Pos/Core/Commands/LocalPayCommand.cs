/*
 * Immutable command that pays for an order locally from one or more wallets under a single
 * transaction id.
 */
using System;
using Agents.Pos.Core.Commands.DataContracts;

namespace Agents.Pos.Core.Commands
{
    public class LocalPayCommand : IOrderCommand
    {
        public Guid TransactionId { get; }
        public WalletPayment[] Payments { get; }
        public Guid OrderId { get; }
        public LocalPayAdditionInfo AdditionInfo { get; }

        /// <summary>
        /// Wraps the amount in a one-element payment array for the bonus wallet. For example, 150
        /// becomes a single WalletPayment with the bonus wallet code and Sum 150.
        /// </summary>
        public static LocalPayCommand CreateForBonusPayment(Guid orderId, Guid transactionId, decimal bonusSumm, LocalPayAdditionInfo additionInfo)
        {
            return new LocalPayCommand(orderId, transactionId, new[] { new WalletPayment(){Sum= bonusSumm, WalletCode = WalletPayment.BonusWalletCode}}, additionInfo);
        }

        /// <summary>
        /// Payments and AdditionInfo are stored as given, without null or sum checks.
        /// </summary>
        public LocalPayCommand(Guid orderId, Guid transactionId, WalletPayment[] payments, LocalPayAdditionInfo additionInfo)
        {
            OrderId = orderId;
            TransactionId = transactionId;
            Payments = payments;
            AdditionInfo = additionInfo;
        }
    }
}
