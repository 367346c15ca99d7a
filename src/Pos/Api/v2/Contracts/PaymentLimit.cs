using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Per-wallet bounds on payment sums, in rubles with kopecks as the fraction, for example
    /// 150.50. Nothing here checks that MinSum does not exceed MaxSum.
    /// </summary>
    [DataContract(Name = "paymentLimit")]
    public sealed class PaymentLimit
    {
        /// <summary>
        /// Код кошелька.
        /// </summary>
        [DataMember(Name = "walletCode")]
        [JsonProperty("walletCode")]
        public string WalletCode { get; set; }

        /// <summary>
        /// Минимальная сумма оплат в рублях (копейки после точки).
        /// </summary>
        [DataMember(Name = "minSum")]
        [JsonProperty("minSum")]
        public decimal MinSum { get; set; }

        /// <summary>
        /// Максимальная сумма оплат в рублях (копейки после точки).
        /// </summary>
        [DataMember(Name = "maxSum")]
        [JsonProperty("maxSum")]
        public decimal MaxSum { get; set; }

        public override string ToString()
        {
            return $"WalletCode:[{WalletCode}] MinSum:{MinSum} MaxSum:{MaxSum}";
        }
    }
}
