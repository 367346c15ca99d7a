using System;
using Agents.Valvatix.Module.CommandHandlers.GetLogList;
using Newtonsoft.Json;

namespace Agents.Valvatix.Module.Api
{
    public class LogListCommandResults
    {
        /// <summary>
        /// Uses Json.NET defaults, not the API's camel-case enum settings. The values arrive
        /// through the constructor, matched to commandId and logInfos by name.
        /// </summary>
        public static LogListCommandResults Deserialize(string value)
        {
            return JsonConvert.DeserializeObject<LogListCommandResults>(value);
        }

        public LogListCommandResults(Guid? commandId, LogInfo[] logInfos)
        {
            CommandId = commandId;
            LogInfos = logInfos;
        }

        public Guid? CommandId { get; protected set; }
        public LogInfo[] LogInfos { get; protected set; }
    }
}
