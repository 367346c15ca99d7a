using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Valvatix.Module.CommandHandlers.GetLogList;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.CommandHandlers.Upload
{
    public static class FileSourceHelper
    {
        public static IList<LogPath> SelectPathsFor(this IEnumerable<IFilesSource> filesSources, LogFilter filter)
        {
            var paths = new List<LogPath>();
            foreach (var source in filesSources)
            {
                foreach (var file in source.Files)
                {
                    if (filter?.Filter(source.Id, file) == false)
                    {
                        continue;
                    }
                    paths.Add(new LogPath(file.Name, source.Id));
                }
            }
            return paths;
        }
        public static IList<LogInfo> SelectInfosFor(this IEnumerable<IFilesSource> filesSources, LogFilter filter)
        {
            var infos = new List<LogInfo>();
            foreach (var source in filesSources)
            {
                infos.AddRange(source.Files.Where(file => filter.Filter(source.Id, file))
                    .Select(file => new LogInfo(source, file)));
            }
            return infos;
        }
        public static IStoredFile FindOrNullBy(this IEnumerable<IFilesSource> filesSources, LogPath path)
        {
            var source = filesSources.FirstOrDefault(s => string.Equals(s.Id, path.SourceId, StringComparison.CurrentCultureIgnoreCase));
            if (source == null)
            {
                return null;
            }
            return source.Files.FirstOrDefault(l => string.Equals(l.Name, path.LogName, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
