using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Agents.Valvatix.Module.Interfaces;
using Newtonsoft.Json;

namespace Agents.Valvatix.Module.CommandHandlers
{
    public class LogFilter
    {
        public static LogFilter Deserialize(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? new LogFilter() : JsonConvert.DeserializeObject<LogFilter>(value);
        }

        public string[] SourcesFilter { get; set; }
        public string LogNameFilter { get; set; }

        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        public int? MaxFileSize { get; set; }

        public bool Filter(string sourceId, IStoredFile file)
        {
            if (From.HasValue)
            {
                if (file.Edited < From.Value)
                {
                    return false;
                }
            }
            
            if (To.HasValue)
            {
                if (file.Edited > To.Value)
                {
                    return false;
                }
            }

            if (MaxFileSize != null && MaxFileSize>0)
            {
                if (file.SizeInBytes > MaxFileSize)
                {
                    return false;
                }
            }

            if (SourcesFilter != null && SourcesFilter.Count(s => !string.IsNullOrWhiteSpace(s)) > 0 && SourcesFilter.All(a => !string.Equals(a, sourceId, StringComparison.CurrentCultureIgnoreCase)))
            {
                return false;
            }

            if (!string.IsNullOrWhiteSpace(LogNameFilter))
            {
                var regularExpressionExecutionResult = Regex.Match(file.Name, LogNameFilter, RegexOptions.IgnoreCase);
                if (!regularExpressionExecutionResult.Success || regularExpressionExecutionResult.Value.Length < file.Name.Length)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public struct LogSourceInfo
    {
        public LogSourceInfo(IFilesSource source)
        {
            Description = source.Description;
            SourceId = source.Id;
        }

        public string SourceId { get; }
        public string Description { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is LogSourceInfo))
            {
                return false;
            }

            var info = (LogSourceInfo)obj;
            return SourceId == info.SourceId
                   && Description == info.Description;
        }
        public override int GetHashCode()
        {
            var hashCode = -39152618;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SourceId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            return hashCode;
        }
    }
}
