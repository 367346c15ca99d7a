/*
 * Stores the OrderPositionInfo lines of orders. One line is found by id, by guid, or by order guid
 * plus an int uni. Lines are listed, removed or tested for existence by order guid; they are also
 * listed and removed by precheque guid or cheque guid. Lines also carry precheque and cheque check
 * flags: these are set for a uni list or for every line of an order, and the Has methods ask
 * whether an order has lines with a given flag value.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Repositories
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using System.Collections.Generic;

    public interface IOrderPositionInfoRepository
    {
                        OrderPositionInfo Get(long id);

        OrderPositionInfo GetByGuid(string guid);

        OrderPositionInfo GetByUni(string orderGuid, int uni);

        void Save(OrderPositionInfo orderPosition);

        void Remove(long id);

        void Remove(OrderPositionInfo orderPosition);

        IList<OrderPositionInfo> GetByOrderGuid(string orderGuid);

        IList<OrderPositionInfo> GetByPrechequeGuid(string prechequeGuid);

        IList<OrderPositionInfo> GetByChequeGuid(string chequeGuid);

        void SavePositions(IList<OrderPositionInfo> positions);

        void RemovePositions(IList<OrderPositionInfo> positions);

        void RemovePositionsByOrderGuid(string orderGuid);

        void RemovePositionsByPrechequeGuid(string prechequeGuid);

        void RemovePositionsByChequeGuid(string chequeGuid);

        bool HasPrechequePositions(string orderGuid, bool isPrechequeChecked);

        bool HasChequePositions(string orderGuid, bool isChequeChecked);

        bool HasPositions(string orderGuid);

        /// <summary>
        /// Sets the precheque flag to isPrechequeChecked on the lines of orderGuid whose uni is in
        /// uniList.
        /// </summary>
        void PrechequeCheckPositions(string orderGuid, int[] uniList, bool isPrechequeChecked);

        void ChequeCheckPositions(string orderGuid, int[] uniList, bool isChequeChecked);

        void ChequeCheckAllPositions(string orderGuid, bool isChequeChecked);
    }
}
