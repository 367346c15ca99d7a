/*
 * Takes a batch of values to write at once; in allows contravariance.
 */
namespace Agents.Pos.Offliner
{
    public interface IRevisionableRepository<in TData>
    {
        void UpdateMultiple(TData[] values);
    }
}
