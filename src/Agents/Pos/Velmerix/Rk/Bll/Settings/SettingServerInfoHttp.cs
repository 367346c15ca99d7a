/*
 * Adds a required schema string, username and password to the base host, port and timeout.
 */
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public class SettingServerInfoHttp : SettingServerInfoBase
    {
        [JsonProperty(Required = Required.Always)]
        public string Schema { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string Username { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string Password { get; set; }
    }
}
