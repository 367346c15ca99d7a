/*
 * Mode settings in which the service mode, station and cashier codes and the auto-exec flag are
 * required. PassAllBillsXmlData may be left out of the JSON, and its initializer then leaves it
 * true; Include keeps it in serialized output even when it is false.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public class SolvonorInfo
    {
        [JsonProperty(Required = Required.Always)]
        public RestaurantServiceModeEnum ServiceMode { get; set; }
        [JsonProperty(Required = Required.Always)]
        public bool AutoExecSinglePreCheckIn { get; set; }
        [JsonProperty(Required = Required.Always)]
        public int CashStationCode { get; set; }
        [JsonProperty(Required = Required.Always)]
        public int CashierCode { get; set; }
        [JsonProperty(Required = Required.Default, DefaultValueHandling = DefaultValueHandling.Include)]
        public bool PassAllBillsXmlData { get; set; } = true;
    }
}
