/*
 * Holds the wallet refunds to pay back to a guest, under the walletRefunds name for both
 * DataContract and Json.NET, with multi-line text for logs.
 */
using System.Runtime.Serialization;
using System.Text;
using Module.Common.Extensions;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    [DataContract(Name = "paybackInfo")]
    public sealed class PaybackInfo
    {
        /// <summary>
        /// The array is stored as given, without copying, so later changes to it show through
        /// WalletRefunds; null is accepted.
        /// </summary>
        public PaybackInfo(WalletRefund[] walletRefunds)
        {
            WalletRefunds = walletRefunds;
        }

        /// <summary>
        /// Рефаунды кошельков.
        /// </summary>
        [DataMember(Name = "walletRefunds")]
        [JsonProperty("walletRefunds")]
        public WalletRefund[] WalletRefunds { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("WalletRefunds:").AppendSequence(WalletRefunds);
            return sb.ToString();
        }
    }
}
