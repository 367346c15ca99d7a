/*
 * Defines the shapes for syncing guest data: a call with an epoch and a revision returns epoch
 * state, a result code and a data array. The large and small responses differ only in their item
 * type.
 */
using Newtonsoft.Json;

namespace Agents.Pos.Offliner.DataContracts
{
    public interface IConvertableTo<out T>
    {
        T Convert();
    }

    public interface IRevisionable
    {
        long Revision { get; }
    }

    public interface ISyncronizationContract<TData>
    {
        SyncResponseContract<TData> Syncronize(long epoch, long revision);
    }

    public enum SyncResult
    {
        Unknown = 0,
        Ok = 1,
        /// <summary>
        /// Success is an alias of Ok, so both hold 1 and compare equal.
        /// </summary>
        Success = Ok,
        EpochRecatedMismatch = 2,
        NeedDataContractResyncronize = 3,
        EpochMismatch = 4,
        OfflineDenied = 5,
    }

    public abstract class SyncResponseContract<T>
    {
        [JsonProperty("epoch")]
        public EpochStateContract EpochInfo { get; set; }
        /// <summary>
        /// Without a string converter, Json.NET writes the result as its number; a missing field
        /// leaves Unknown, which is 0.
        /// </summary>
        [JsonProperty("result")]
        public SyncResult Result { get; set; }
        [JsonProperty("data")]
        public T[] Data { get; set; }
    }

    public class LargeSyncResponseContract : SyncResponseContract<LargeGuestContract>
    {
    }

    public class SmallSyncResponseContract : SyncResponseContract<SmallGuestContract>
    {
    }
}
