/*
 * Supplies a BonusAsDiscountCashserverSetting through a single parameterless Get call.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.DataProvider
{
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    public interface IBonusAsDiscountSettingProvider
    {
                        BonusAsDiscountCashserverSetting Get();
    }
}
