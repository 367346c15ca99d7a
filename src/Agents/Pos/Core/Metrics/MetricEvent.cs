using System;
using System.ComponentModel;

namespace Agents.Pos.Core.Metrics
{
    public class MetricEvent
    {
        public MetricEvent(DateTimeOffset offset)
        {
            // Rejects dates more than ten years before today. For example, a default
            // DateTimeOffset (year 1) fails this check.
            if (offset.Date < DateTime.Today.AddYears(-10))
            {
                throw new InvalidEnumArgumentException("Metric event Date");
            }

            TimeStamp = offset;
        }

        /// <summary>
        /// TimeStamp is get-only, so it is fixed at construction. This overload stamps the current
        /// local time.
        /// </summary>
        public MetricEvent()
        {
            TimeStamp = DateTimeOffset.Now;
        }

        public string Origin {get;set;}

        public string AppOrNull { get; set; }

        /// <summary>
        /// Атрибут logger. Показывает тип события операции с которым связан лог. Например: CreateOrUpdateOrder
        /// </summary>
        public string Type { get;set; }

        /// <summary>
        /// Атрибут statusCode. Тип Exception если произошла ошибка
        /// </summary>
        public string ErrorType { get; set; }

        /// <summary>
        /// Время события
        /// </summary>
        public DateTimeOffset TimeStamp { get; }

        /// <summary>
        /// Атрибут duration. длительность
        /// </summary>
        public int? DurationMs { get;set; }
        public ExecutionMode Mode { get; set; }

        /// <summary>
        /// в случае эксепшена - трейс
        /// </summary>
        public string StackOrNull { get; set; }

        public int? HttpStatusCode { get; set; }

        public MetricLevel MetricLevel { get; set; }
        public string OrderId { get; set; }
        public string AdditionalInfo { get; set; }
        public string OsVersionOrNull { get; set; }
        public string AppVersionOrNull { get; set; }
        public string CashVersion { get; set; }
        public string EventScope { get; set; }
        public string OsTypeOrNull { get; set; }
    }
}
