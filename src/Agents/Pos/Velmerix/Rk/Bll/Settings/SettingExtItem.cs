/*
 * Reference to an item identified three ways, by id, code and GUID, plus a name, with every field
 * required in the JSON. SettingExtUser adds a required username and password to such an item.
 */
using System;

using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public class SettingExtItem
    {
        [JsonProperty(Required = Required.Always)]
        public int Id { get; set; }
        [JsonProperty(Required = Required.Always)]
        public int Code { get; set; }
        [JsonProperty(Required = Required.Always)]
        public Guid Guid { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string Name { get; set; }
    }

    public class SettingExtUser : SettingExtItem
    {
        [JsonProperty(Required = Required.Always)]
        public string Username { get; set; }
        [JsonProperty(Required = Required.Always)]
        public string Password { get; set; }
    }
}
