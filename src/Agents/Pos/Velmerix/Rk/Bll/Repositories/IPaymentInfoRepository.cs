/*
 * Stores PaymentInfo records, listed and removed as groups by order guid or cheque guid. They are
 * saved one at a time or as a batch and removed by id or by entity. ChangeChequeGuid takes an
 * order guid, an fr guid and a cheque guid and has no return value.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Repositories
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using System.Collections.Generic;

    public interface IPaymentInfoRepository
    {
                        PaymentInfo Get(long id);

        IList<PaymentInfo> GetByOrderGuid(string orderGuid);

        IList<PaymentInfo> GetByChequeGuid(string chequeGuid);

        void Save(PaymentInfo payment);

        void SavePayments(IEnumerable<PaymentInfo> payments);

        void Remove(PaymentInfo payment);

        void Remove(long id);

        void RemoveByOrderGuid(string orderGuid);

        void RemoveByChequeGuid(string chequeGuid);

        void ChangeChequeGuid(string orderGuid, string frGuid, string chequeGuid);
    }
}
