/*
 * HTTP server settings that add a required user item on top of the base credentials.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public class SettingRkeeperServerInfoHttp : SettingServerInfoHttp
    {
        [JsonProperty(Required = Required.Always)]
        public SettingExtUser User { get; set; }
    }
}
