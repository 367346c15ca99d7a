/*
 * Stored request with order, operation, time and serialized data. Same request fields as
 * BadRequestStoredItem, without the error details. Keyed by Id.
 */
using System;

namespace Agents.Pos.Core.Dal.StoredItems
{
    public sealed class SendingRequestStoredItem
    {
        public long Id { get; set; }

        public string OrderId { get; set; }

        public string Operation { get; set; }

        public DateTime RequestTime { get; set; }

        public string Data { get; set; }

        public override string ToString()
        {
            return $"[Operation: {Operation} OrderId: {OrderId}]";
        }
    }
}
