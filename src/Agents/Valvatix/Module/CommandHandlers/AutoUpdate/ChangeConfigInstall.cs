using System;
using Agents.Valvatix.Module.StartupSettings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    /// <summary>
    /// ChangeConfig Отправляет параметры установленные на сервере
    /// </summary>
    public class ChangeConfigInstall: VelmerixChangeConfig
    {
        protected override string ChangeConfig(string json, VelmerixSettings velmerixSettings)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentException(nameof(json));
            }

            var jObject = JObject.Parse(json);
            
            var velmerixRestaurantId = (VelmerixRestaurantId)velmerixSettings;

            if (velmerixRestaurantId == null)
            {
                throw new ArgumentNullException(nameof(VelmerixRestaurantId));
            }
            
            //доп параметры для ресторана
            ChangeJObjectParam(velmerixRestaurantId.RkeeperRestaurantId.Key,
                velmerixRestaurantId.RkeeperRestaurantId.Value, ref jObject);
            
            
            return JsonConvert.SerializeObject(jObject, Formatting.Indented);
        }

        private void ChangeJObjectParam(string key, string value, ref JObject jObject)
        {
            if(value==null)
                throw new ArgumentNullException($"nameof(value) of {key}");
            if(!jObject.ContainsKey(key))
                throw new ArgumentException($"No {key} in jObject");

            jObject[key] = value;
            Logger.Info($"Change config parameters: {key} and {value}", important: true);

        }
    }
}
