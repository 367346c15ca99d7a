/*
 * Stores CustomerInfo records, found one at a time by id, card number, credential string or int
 * hash. An order guid groups customers, so they can be listed or removed together. One removal
 * variant's name ends in WoAnonymous, and both variants take only the order guid.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Repositories
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using System.Collections.Generic;

    public interface ICustomerInfoRepository
    {
                        CustomerInfo Get(long id);

        CustomerInfo GetByCardNumber(long cardNumber);

        CustomerInfo GetByCredential(string credential);

        CustomerInfo GetByHash(int hash);

        void Save(CustomerInfo customer);

        void Remove(long id);

        void Remove(CustomerInfo customer);

        void RemoveAllByOrderGuid(string orderGuid);

        void RemoveAllByOrderGuidWoAnonymous(string orderGuid);

        IList<CustomerInfo> GetListByOrderGuid(string orderGuid);
    }
}
