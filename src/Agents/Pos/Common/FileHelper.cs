using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Agents.Pos.Common
{
    public static class FileHelper
    {
        /// <summary>
        /// Gzips the files of the directory not written for longer than timeToLive (file.ext -> file.ext.gz)
        /// and deletes the sources. Returns the paths of the gzipped files.
        /// </summary>
        public static IEnumerable<string> GzipFilesAndDeleteSources(string directoryPath, TimeSpan timeToLive)
        {
            if (string.IsNullOrEmpty(directoryPath) || !Directory.Exists(directoryPath))
                return new string[0];

            var writtenBefore = DateTime.Now - timeToLive;
            var gzipped = new List<string>();
            foreach (var file in new DirectoryInfo(directoryPath).GetFiles()
                         .Where(f => !f.Extension.Equals(".gz", StringComparison.OrdinalIgnoreCase) && f.LastWriteTime < writtenBefore))
            {
                var gzPath = file.FullName + ".gz";
                using (var source = file.OpenRead())
                using (var target = File.Create(gzPath))
                using (var gzip = new GZipStream(target, CompressionMode.Compress))
                {
                    source.CopyTo(gzip);
                }

                file.Delete();
                gzipped.Add(gzPath);
            }

            return gzipped;
        }
    }
}
