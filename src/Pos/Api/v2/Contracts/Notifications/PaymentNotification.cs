/*
 * Carries the payment content of a notification: the wallet payments recorded, whether the order
 * is paid, the sum still to pay and whether the order closes by itself after payment. It travels
 * inside Notification.Content and is recovered with AsPaymentNotification. With Json.NET,
 * AutoClose is left out of the output when it is false, so readers must treat an absent key as
 * false.
 */
using System.Runtime.Serialization;
using System.Text;
using Module.Common.Extensions;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts.Notifications
{
    [DataContract(Name = "paymentNotification")]
    public class PaymentNotification
    {
        /// <summary>
        /// Фиксация списания.
        /// </summary>
        [DataMember(Name = "payments")]
        [JsonProperty("payments")]
        public WalletPayment[] Payments { get; set; }
        
        /// <summary>
        /// Признак оплаты.
        /// </summary>
        [DataMember(Name = "isPaid")]
        [JsonProperty("isPaid")]
        public bool IsPaid { get; set; }

        /// <summary>
        /// Сумма к оплате.
        /// </summary>
        [DataMember(Name = "sumToPay")]
        [JsonProperty("sumToPay")]
        public decimal SumToPay { get; set; }

        /// <summary>
        /// Автоматическое закрытие заказа после оплаты.
        /// </summary>
        [DataMember(Name = "autoClose")]
        [JsonProperty("autoClose", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool AutoClose { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("IsPaid: {0}, SumToPay: {1}", IsPaid, SumToPay);
            sb.AppendLine();

            // With no payments array only the IsPaid and SumToPay line is returned; an empty array
            // still gets the Payments header.
            if (Payments == null)
            {
                return sb.ToString();
            }

            sb.AppendLine("Payments: ");
            sb.AppendSequence(Payments);

            return sb.ToString();
        }
    }
}
