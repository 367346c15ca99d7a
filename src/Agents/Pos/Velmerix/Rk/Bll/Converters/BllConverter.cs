/*
 * Converts between the settings-level PosMode and the API-level RestaurantServiceModeEnum. The two
 * directions differ on unmapped values: outgoing values become Unknown, while incoming ones throw.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Converters
{
    using System;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using global::Pos.Api.v2.Contracts;

    public static class BllConverter
    {
        public static RestaurantServiceModeEnum ToRestaurantServiceModeEnum(PosMode posMode)
        {
            switch (posMode)
            {
                case PosMode.FastFood:
                    return RestaurantServiceModeEnum.FastFood;
                case PosMode.TableService:
                    return RestaurantServiceModeEnum.TableService;
                // Any PosMode other than FastFood or TableService is reported as Unknown rather
                // than rejected.
                default:
                    return RestaurantServiceModeEnum.Unknown;
            }
        }

        public static PosMode ToPosMode(RestaurantServiceModeEnum serviceMode)
        {
            switch (serviceMode)
            {
                case RestaurantServiceModeEnum.FastFood:
                    return PosMode.FastFood;
                case RestaurantServiceModeEnum.TableService:
                    return PosMode.TableService;
                // Unknown, or any other unmapped value, throws, so an unmapped PosMode cannot be
                // converted there and back.
                default:
                    throw new ArgumentException($"Can't convert mode [{serviceMode}]");
            }
        }
    }
}
