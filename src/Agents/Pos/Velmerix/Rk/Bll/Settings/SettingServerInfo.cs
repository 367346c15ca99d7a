/*
 * Base server settings shared by the TCP and HTTP servers: host, port and timeout in seconds, all
 * required.
 */
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public class SettingServerInfoBase
    {
        [JsonProperty(Required = Required.Always)]
        public string Host { get; set; }
        [JsonProperty(Required = Required.Always)]
        public int Port { get; set; }
        [JsonProperty(Required = Required.Always)]
        public int TimeOutSeconds { get; set; }
    }
}
