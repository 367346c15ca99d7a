/*
 * Explicit int values; Unknown is 0, so it is the value an unset field holds.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public enum RestaurantServiceModeEnum : int
    {
        Unknown = 0,
        FastFood = 1,
        TableService = 2
    }
}
