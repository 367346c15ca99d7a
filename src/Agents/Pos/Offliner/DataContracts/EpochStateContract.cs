/*
 * Maps the epoch number and two revision counters from JSON into an Epoch through ToInfo, and
 * formats them for logs.
 */
using Newtonsoft.Json;

namespace Agents.Pos.Offliner.DataContracts
{
    public class EpochStateContract
    {
        [JsonProperty("epochNumber")]
        public int EpochNumber { get; set; }
        [JsonProperty("largeRevision")]
        public long LargeRevision { get; set; }
        [JsonProperty("smallRevision")]
        public long SmallRevision { get; set; }

        public Epoch ToInfo()
        {
            // Arguments go in the order epoch number, small revision, large revision, which is not
            // the order ToString prints.
            return new Epoch(EpochNumber, SmallRevision, LargeRevision);
        }
        public override string ToString()
        {
            return string.Format("ELS ({0},{1},{2})", EpochNumber, LargeRevision, SmallRevision);
        }
    }
}
