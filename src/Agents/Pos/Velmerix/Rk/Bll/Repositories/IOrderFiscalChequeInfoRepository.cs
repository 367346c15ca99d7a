/*
 * Stores OrderFiscalChequeInfo records, where one record is found by id, fiscal order guid or
 * fiscal cheque guid.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Repositories
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using System.Collections.Generic;

    public interface IOrderFiscalChequeInfoRepository
    {
                        OrderFiscalChequeInfo Get(long id);

        OrderFiscalChequeInfo GetByFiscalOrderGuid(string fiscalOrderGuid);

        OrderFiscalChequeInfo GetByFiscalChequeGuid(string fiscalChequeGuid);

        /// <summary>
        /// An order guid can match several fiscal cheque records, so this returns a list, and
        /// RemoveByOrderGuid removes by the same key.
        /// </summary>
        IList<OrderFiscalChequeInfo> GetByOrderGuid(string orderGuid);

        void Save(OrderFiscalChequeInfo entity);

        void Remove(long id);

        void Remove(OrderFiscalChequeInfo entity);

        void RemoveByOrderGuid(string orderGuid);
    }
}
