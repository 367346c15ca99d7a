using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Per-product caps as decimal sums. The fields are not nullable, so a missing JSON value reads
    /// as 0, which cannot be told apart from an explicit zero cap.
    /// </summary>
    [DataContract(Name = "productLimit")]
    public sealed class ProductLimit
    {
        /// <summary>
        /// Код продукта.
        /// </summary>
        [JsonProperty("productCode")]
        [DataMember(Name = "productCode")]
        public string ProductCode { get; set; }

        /// <summary>
        /// Максимально допустимый размер скидки.
        /// </summary>
        [JsonProperty("maxDiscount")]
        [DataMember(Name = "maxDiscount")]
        public decimal MaxDiscount { get; set; }

        /// <summary>
        /// Максимально допустимая сумма оплаты бонусами.
        /// </summary>
        [JsonProperty("maxBonusPayment")]
        [DataMember(Name = "maxBonusPayment")]
        public decimal MaxBonusPayment { get; set; }

        /// <summary>
        /// Признак лимита на полную сумму.
        /// </summary>
        [JsonProperty("isFullAmountLimit")]
        [DataMember(Name = "isFullAmountLimit")]
        public bool IsFullAmountLimit { get; set; }

        public override string ToString()
        {
            return $"ProductCode:[{ProductCode}] MaxDiscount:{MaxDiscount} MaxBonusPayment:{MaxBonusPayment} " +
                $"IsFullAmountLimit:{IsFullAmountLimit}";
        }
    }
}
