/*
 * Stores OrderInfo records, found by id, guid or number, with Save and Remove by id or entity.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Repositories
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using System.Collections.Generic;

    public interface IOrderInfoRepository
    {
                        OrderInfo Get(long id);

        OrderInfo GetByGuid(string guid);

        OrderInfo GetByNumber(string number);

        /// <summary>
        /// Takes several ChequeStateEnum values, so orders in more than one state come back from
        /// one call.
        /// </summary>
        IList<OrderInfo> GetAllByStates(IEnumerable<ChequeStateEnum> states);

        void Save(OrderInfo order);

        void Remove(long id);

        void Remove(OrderInfo order);
    }
}
