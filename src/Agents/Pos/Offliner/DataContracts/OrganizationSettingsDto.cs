/*
 * Carries an organization's bonus-payment limits, minimum cash payment, guest data lifetime and
 * footer templates as read from JSON, with no logic of its own.
 */
using System;
using Newtonsoft.Json;

namespace Agents.Pos.Offliner.DataContracts
{
    public class OrganizationSettingsDto
    {
        [JsonProperty("externalId")]
        public string ExternalId { get; set; }
        [JsonProperty("allowBonusPaymentOnCashDiscount")]
        public bool AllowBonusPaymentOnCashDiscount { get; set; }
        [JsonProperty("allowBonusPaymentWithoutPhoto")]
        public bool AllowBonusPaymentWithoutPhoto { get; set; }
        [JsonProperty("maximumBonusPercent")]
        public decimal MaximumBonusPercent { get; set; }
        [JsonProperty("minimumLocalPaymentBonusThreshold")]
        public decimal MinimumLocalPaymentBonusThreshold { get; set; }
        [JsonProperty("minimumCashPayment")]
        public decimal MinimumCashPayment { get; set; }
        /// <summary>
        /// Json.NET reads a TimeSpan from its text form, for example "1.02:03:04" is one day, two
        /// hours, three minutes and four seconds.
        /// </summary>
        [JsonProperty("guestDataTtl")]
        public TimeSpan GuestDataTtl { get; set; }
        /// <summary>
        /// Stays null when the JSON has no footerSettings object.
        /// </summary>
        [JsonProperty("footerSettings")]
        public FooterSettingsContract FooterSettings { get; set; }
    }
}
