/*
 * Root of the agent's JSON settings, read with Newtonsoft.Json. Every section of RkAppSettings is
 * marked Required.Always, so deserialization fails if any section is missing or null. PluginInfo
 * groups the optional timing intervals and a SQL logging switch.
 */
using System;

using Agents.Pos.Velmerix.Rk.Bll.Settings;

using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public class RkAppSettings
    {
        [JsonProperty(Required = Required.Always)]
        public RkeeperXmlInterfaceInfo RkeeperXmlInterface { get; set; }
        [JsonProperty(Required = Required.Always)]
        public FarCardsInfo FarCards { get; set; }
        [JsonProperty(Required = Required.Always)]
        public RkeeperInfo Rkeeper { get; set; }
        [JsonProperty(Required = Required.Always)]
        public FastFoodModeInfo FfMode { get; set; }
        [JsonProperty(Required = Required.Always)]
        public TableServiceModeInfo TsMode { get; set; }
        [JsonProperty(Required = Required.Always)]
        public ExceptionsInfo Exceptions { get; set; }
        [JsonProperty(Required = Required.Always)]
        public PrintInfo Print { get; set; }
        [JsonProperty(Required = Required.Always)]
        public BonusAsDiscountInfo BonusAsDiscount { get; set; }
        [JsonProperty(Required = Required.Always)]
        public SolvonorInfo Solvonor { get; set; }
        [JsonProperty(Required = Required.Always)]
        public PluginInfo Plugin { get; set; }
    }

    /// <summary>
    /// The intervals use Required.Default, so each one may be left out of the JSON and then stays
    /// null; IsDetailedSqlLogging has no attribute and is false when absent.
    /// </summary>
    public class PluginInfo
    {
        [JsonProperty(Required = Required.Default)]
        public TimeSpan? NotificationInterval { get; set; }
        [JsonProperty(Required = Required.Default)]
        public TimeSpan? PriceLimitsSyncInterval { get; set; }
        [JsonProperty(Required = Required.Default)]
        public TimeSpan? RefreshTerminalInfoInterval { get; set; }
        [JsonProperty(Required = Required.Default)]
        public TimeSpan? PushDiscountTasksInterval { get; set; }
        public bool IsDetailedSqlLogging { get; set; }
    }
}
