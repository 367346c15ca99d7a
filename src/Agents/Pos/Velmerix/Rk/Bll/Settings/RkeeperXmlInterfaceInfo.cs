/*
 * Connection settings for the XML interface: two TCP servers and one HTTP server, each with its
 * own user item, and all three required in the JSON.
 */
using Agents.Pos.Velmerix.Rk.Bll.Settings;

using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public class RkeeperXmlInterfaceInfo
    {
        [JsonProperty(Required = Required.Always)]
        public SettingRkeeperServerInfoTcp TcpCashBoxServer { get; set; }
        [JsonProperty(Required = Required.Always)]
        public SettingRkeeperServerInfoTcp TcpRefServer { get; set; }
        [JsonProperty(Required = Required.Always)]
        public SettingRkeeperServerInfoHttp HttpCashBoxServer { get; set; }
    }
}
