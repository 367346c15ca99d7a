/*
 * Settable data for one upload portion: source id, log name, counts of parts sent and total
 * portions, a CommandId and the portion bytes.
 */
using System;

namespace Agents.Valvatix.Module.Dto
{
    public class UploadPartArgs
    {
        public string SourceId { get; set; }

        public string LogName { get; set; }

        public int PartsSent { get; set; }

        public int TotalPortionsCount { get; set; }

        public Guid CommandId { get; set; }

        public byte[] Portion { get; set; }
    }
}
