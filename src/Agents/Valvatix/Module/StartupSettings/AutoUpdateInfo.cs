using System;
using System.IO;
using Agents.Valvatix.Module.Enum;

namespace Agents.Valvatix.Module.StartupSettings
{
    public class AutoUpdateInfo
    {
        private const string Separator = "~temp";
        private const string DownloadedDirectoryName = "DownloadedFiles";
        private const string AgentsDirectoryName = "Agents";
        public AutoUpdateInfo(string fileName, SoftwareType softwareType, string appDataPath)
        {
            FileNameWithSeparator = fileName + Separator;
            FileName = fileName;
            // GetFileNameWithoutExtension returns null only for null input; this turns that case
            // into an explicit exception.
            CleanNameWithoutExtensions = Path.GetFileNameWithoutExtension(fileName) ?? throw new InvalidOperationException("Can't parse file extension");

            PathToAppDataDirectory = appDataPath;
            // The last segment is the part after the first underscore, e.g. "Agent_Sales.zip"
            // gives Agents\<type>\Sales under the app data path.
            PathToAgentDirectory = Path.Combine(
                PathToAppDataDirectory, 
                AgentsDirectoryName, 
                softwareType.ToString(),
                TextAfter(CleanNameWithoutExtensions, "_"));
            PathToDownloadDirectory = Path.Combine(PathToAppDataDirectory, DownloadedDirectoryName, CleanNameWithoutExtensions);
            FullPathToFile = Path.Combine(PathToDownloadDirectory, FileName);
            // The temp file sits beside the final file with "~temp" appended, e.g. "a.zip~temp".
            FullPathToTempFile = Path.Combine(PathToDownloadDirectory, FileNameWithSeparator);
        }

        public string CleanNameWithoutExtensions { get; }
        public string FileName { get; }
        public string FileNameWithSeparator { get; }
        public string PathToDownloadDirectory { get; }
        public string FullPathToTempFile { get; }
        public string FullPathToFile { get; }
        public string PathToAppDataDirectory { get; }
        public string PathToAgentDirectory { get; }

        private static string TextAfter(string value, string search)
        {
            // Without the search text IndexOf returns -1, and -1 + 1 = 0 returns the whole value.
            return value.Substring(value.IndexOf(search, StringComparison.Ordinal) + search.Length);
        }
    }
}
