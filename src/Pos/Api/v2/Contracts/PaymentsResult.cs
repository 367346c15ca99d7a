using System;
using System.Text;
using Module.Common.Extensions;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Результат проверки зависших платежей.
    /// </summary>
    [Obsolete("Удалить, когда все интеграторы перейдут на версию клиента с нотификациями")]
    public sealed class PaymentsResult
    {
        /// <summary>
        /// Дата и время проверки зависших платежей.
        /// </summary>
        [JsonProperty("checkTime")]
        public DateTime CheckTime { get; set; }

        /// <summary>
        /// Информация о платежах.
        /// </summary>
        [JsonProperty("ordersPayments")]
        public OrderPayments[] OrdersPayments { get; set; }
        
        /// <summary>
        /// Multi-line log text: the check time, then each order's payments through AppendSequence.
        /// No null check is made on OrdersPayments.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"CheckTime: {CheckTime}");
            sb.AppendLine("OrdersPayments:").AppendSequence(OrdersPayments);

            return sb.ToString();
        }
    }
}
