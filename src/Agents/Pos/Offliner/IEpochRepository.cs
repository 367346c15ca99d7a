/*
 * Declares reading the current epoch and updating it by number.
 */
namespace Agents.Pos.Offliner
{
    public interface IEpochRepository
    {
        Epoch Get();
        void Update(int epochNumber);
    }
}
