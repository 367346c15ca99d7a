using Agents.Pos.Offliner.DataContracts;

namespace Agents.Pos.Offliner
{
    public interface IOfflineSyncApi : ISyncronizationContract<LargeGuestContract>, ISyncronizationContract<SmallGuestContract>
    {
    }
}
