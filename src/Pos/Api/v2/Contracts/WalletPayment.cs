/*
 * Records one transfer from a guest's wallet, named by its wallet code, with the sum and an
 * optional legal entity; arrays of it appear in PaymentNotification and OrderPayments.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    [DataContract(Name = "walletPayment")]
    public sealed class WalletPayment
    {
        /// <summary>
        /// Код кошелька.
        /// </summary>
        [DataMember(Name = "walletCode")]
        [JsonProperty("walletCode")]
        public string WalletCode { get; set; }

        /// <summary>
        /// Сумма перевода в рублях (копейки после точки).
        /// </summary>
        [DataMember(Name = "sum")]
        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        /// <summary>
        /// Код юридического лица.
        /// </summary>
        [DataMember(Name = "legalEntityCode")]
        [JsonProperty("legalEntityCode")]
        public Guid? LegalEntityCode { get; set; }
        
        public override string ToString()
        {
            // The legal entity joins the wallet code only when set, e.g.
            // WalletCode/LegalEntityCode:[bonus/{guid}] Sum:150 versus WalletCode:[bonus] Sum:150.
            return LegalEntityCode.HasValue
                ? $"WalletCode/LegalEntityCode:[{WalletCode}/{LegalEntityCode}] Sum:{Sum}"
                : $"WalletCode:[{WalletCode}] Sum:{Sum}";
        }
    }
}
