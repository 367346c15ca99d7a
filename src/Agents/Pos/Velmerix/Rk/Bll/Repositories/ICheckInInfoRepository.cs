/*
 * Stores CheckInInfo records, found by id, by check-in index or by token; Save writes one record,
 * and Remove deletes one by id or by entity.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Repositories
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    public interface ICheckInInfoRepository
    {
                        CheckInInfo Get(long id);

        CheckInInfo GetByIndex(long checkInIndex);

        CheckInInfo GetByToken(string token);

        void Save(CheckInInfo checkInInfo);

        void Remove(long id);

        void Remove(CheckInInfo checkInInfo);
    }
}
