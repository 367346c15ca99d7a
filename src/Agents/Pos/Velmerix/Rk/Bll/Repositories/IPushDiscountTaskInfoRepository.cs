/*
 * Holds PushDiscountTaskInfo tasks: GetAll lists them, GetNext takes an id and returns one task,
 * and RemoveByOrderGuid removes tasks by order guid.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Repositories
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using System.Collections.Generic;

    public interface IPushDiscountTaskInfoRepository
    {
                        PushDiscountTaskInfo Get(long id);

        IList<PushDiscountTaskInfo> GetAll();

        PushDiscountTaskInfo GetNext(long id);

        void Save(PushDiscountTaskInfo pushDiscountTaskInfo);

        void Remove(long id);

        void Remove(PushDiscountTaskInfo pushDiscountTaskInfo);

        void RemoveByOrderGuid(string orderGuid);
    }
}
