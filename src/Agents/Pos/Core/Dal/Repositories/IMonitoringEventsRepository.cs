/*
 * Holds JSON strings added in batches; reads and removes by count.
 */
namespace Agents.Pos.Core.Dal.Repositories
{
    public interface IMonitoringEventsRepository
    {
        void Add(params string[] jsons);
        string[] Get(int count);
        void Remove(int count);
    }
}
