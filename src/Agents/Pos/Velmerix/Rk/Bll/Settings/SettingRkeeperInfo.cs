/*
 * TCP server settings: the base host, port and timeout, plus a required crypt key and user.
 */
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public class SettingRkeeperServerInfoTcp : SettingServerInfoBase
    {
        [JsonProperty(Required = Required.Always)]
        public string CryptKey { get; set; }
        [JsonProperty(Required = Required.Always)]
        public SettingExtUser User { get; set; }
    }
}
