/*
 * Gives access to the small and large revisionable guest stores and a bulk removal that spares
 * guests binded to an order.
 */
using Agents.Pos.Offliner.DataContracts;

namespace Agents.Pos.Offliner
{
    public interface IRevisonableGuestRepository
    {
        IRevisionableRepository<SmallGuestData> SmallDataRevisionableRepository { get; }
        IRevisionableRepository<LargeGuestData> LargeDataRevisionableRepository { get; }
        void RemoveAllExcludeBindedToOrder();
    }
}
