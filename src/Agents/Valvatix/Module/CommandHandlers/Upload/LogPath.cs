namespace Agents.Valvatix.Module.CommandHandlers.Upload
{
    public class LogPath
    {
        public LogPath(string logName, string sourceId)
        {
            LogName = logName;
            SourceId = sourceId;
        }

        public string LogName { get; }

        public string SourceId { get; }

        public override bool Equals(object obj)
        {
            var logPath = obj as LogPath;
            return logPath != null ? Equals(logPath) : base.Equals(obj);
        }
        
        protected bool Equals(LogPath other)
        {
            return string.Equals(LogName, other.LogName)
                   && string.Equals(SourceId, other.SourceId);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((LogName != null ? LogName.GetHashCode() : 0) * 397)
                       ^ (SourceId != null ? SourceId.GetHashCode() : 0);
            }
        }

        public override string ToString() => $"{SourceId}:\\{LogName}";
    }
}
