/*
 * Wraps the notifications returned by one check together with the time of that check, and renders
 * both as multi-line text for logs.
 */
using System;
using System.Text;
using Module.Common.Extensions;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts.Notifications
{
    /// <summary>
    /// Результат проверки платежей.
    /// </summary>
    public sealed class NotificationsResult
    {
        /// <summary>
        /// Дата и время проверки.
        /// </summary>
        [JsonProperty("checkTime")]
        public DateTime CheckTime { get; set; }

        /// <summary>
        /// Нотификации.
        /// </summary>
        [JsonProperty("notifications")]
        public Notification[] Notifications { get; set; }
        
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"CheckTime: {CheckTime}");
            // The notifications are written after the header by the AppendSequence extension.
            sb.AppendLine("OrdersPayments:").AppendSequence(Notifications);

            return sb.ToString();
        }
    }
}
