using Newtonsoft.Json;

namespace Agents.Valvatix.Module.CommandHandlers.Upload
{
    public class GetLogsArgs
    {
        public GetLogsArgs(LogFilter filter, UploadSettings uploadSettings)
        {
            Filter = filter;
            UploadSettings = uploadSettings;
        }

        public GetLogsArgs(LogPath[] logPaths, UploadSettings uploadSettings)
        {
            LogPaths = logPaths;
            UploadSettings = uploadSettings;
        }

        public GetLogsArgs() { }

        public static GetLogsArgs Deserialize(string value) => JsonConvert.DeserializeObject<GetLogsArgs>(value);

        [JsonProperty("Filter")] public LogFilter Filter { get; set; }

        [JsonProperty("LogPaths")] public LogPath[] LogPaths { get; set; }

        [JsonProperty("UploadSettings")]
        public UploadSettings UploadSettings { get; set; }
    }
}
