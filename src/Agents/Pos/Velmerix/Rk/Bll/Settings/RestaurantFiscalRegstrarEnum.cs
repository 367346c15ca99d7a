/*
 * Values are explicit ints 1 and 2, so zero, the enum default, matches neither member.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public enum RestaurantFiscalRegstrarEnum : int
    {
        SingleRegistrar = 1,

        MultiRegistrar = 2
    }
}
