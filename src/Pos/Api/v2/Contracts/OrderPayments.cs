/*
 * Lists the wallet payments transferred for one order, as found in the OrdersPayments array of
 * PaymentsResult. ToString gives multi-line text with the order id first and then each payment.
 */
using System;
using System.Text;
using Module.Common.Extensions;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Информация о платежах по одному заказу.
    /// </summary>
    [Obsolete("Удалить, когда все интеграторы перейдут на версию клиента с нотификациями")]
    public sealed class OrderPayments
    {
        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        [JsonProperty("orderId")]
        public Guid OrderId { get; set; }

        /// <summary>
        /// Переведенные оплаты.
        /// </summary>
        [JsonProperty("payments")]
        public WalletPayment[] Payments { get; set; }
        
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"OrderId: {OrderId}");
            // Payments are written after their header by the AppendSequence extension, one
            // WalletPayment at a time.
            sb.AppendLine("Payments:").AppendSequence(Payments);

            return sb.ToString();
        }
    }
}
