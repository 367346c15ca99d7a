/*
 * Stores PriceLimitInfo records found by id, object id or guid; RemoveAll takes no filter, unlike
 * the Remove overloads, which take one id or entity.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Repositories
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    public interface IPriceLimitsRepository
    {
                        PriceLimitInfo Get(long id);

        PriceLimitInfo GetByObjectId(string objectId);

        PriceLimitInfo GetByGuid(string guid);

        void Save(PriceLimitInfo priceLimitInfo);

        void Remove(long id);

        void Remove(PriceLimitInfo priceLimitInfo);

        void RemoveAll();
    }
}
