/*
 * Describes a refund as the wallet amounts to return together with the order items that were
 * cancelled. A private parameterless constructor serves serializers, while the public constructor
 * sets both arrays at once. ToString lists each array under its own header, refunds first.
 */
using System.Runtime.Serialization;
using System.Text;
using Module.Common.Extensions;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    [DataContract(Name = "refundInfo")]
    public sealed class RefundInfo
    {
        /// <summary>
        /// Конструктор для сериализации.
        /// </summary>
        private RefundInfo()
        {
        }

        /// <summary>
        /// Both arrays are kept as passed, without copying or null checks, so either may be null.
        /// </summary>
        public RefundInfo(WalletRefund[] walletRefunds, CancelledOrderItem[] cancelledOrderItems)
        {
            WalletRefunds = walletRefunds;
            CancelledOrderItems = cancelledOrderItems;
        }

        /// <summary>
        /// Рефаунды кошельков.
        /// </summary>
        [DataMember(Name = "walletRefunds")]
        [JsonProperty("walletRefunds")]
        public WalletRefund[] WalletRefunds { get; set; }

        /// <summary>
        /// Отмененные позиции заказа.
        /// </summary>
        [DataMember(Name = "cancelledOrderItems")]
        [JsonProperty("cancelledOrderItems")]
        public CancelledOrderItem[] CancelledOrderItems { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("WalletRefunds:").AppendSequence(WalletRefunds);
            // Cancelled items follow the refunds in the same text, written by the AppendSequence
            // extension.
            sb.AppendLine("CancelledOrderItems:").AppendSequence(CancelledOrderItems);
            return sb.ToString();
        }
    }
}
