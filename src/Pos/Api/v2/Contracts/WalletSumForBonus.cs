using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// The sum is in rubles with kopecks as the fraction, for example 99.90 for 99 rubles 90
    /// kopecks.
    /// </summary>
    [DataContract(Name = "walletSumForBonus")]
    public sealed class WalletSumForBonus
    {
        /// <summary>
        /// Код кошелька.
        /// </summary>
        [DataMember(Name = "walletCode")]
        [JsonProperty("walletCode")]
        public string WalletCode { get; set; }

        /// <summary>
        /// Суммы для пересчета бонусов в рублях (копейки после точки).
        /// </summary>
        [DataMember(Name = "sum")]
        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        public override string ToString()
        {
            return $"WalletCode:[{WalletCode}] Sum:{Sum}";
        }
    }
}
