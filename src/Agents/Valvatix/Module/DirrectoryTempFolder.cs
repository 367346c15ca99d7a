using System.Collections.Generic;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using System.Linq;
using System.IO;

namespace Agents.Valvatix.Module
{
    public class DirrectoryTempFolder : ITempFolder
    {
        private readonly DirectoryInfo info;

        public DirrectoryTempFolder(string path) : this(new DirectoryInfo(path))
        {
        }

        public DirrectoryTempFolder(DirectoryInfo info)
        {
            this.info = info;
        }

        public IEnumerable<IStoredFile> Files
        {
            get
            {
                if (!info.Exists)
                {
                    return new IStoredFile[] { };
                }

                return info.EnumerateFiles().Select(f => new DiskStoredFile(f));
            }
        }

        public void Add(IStoredFile file)
        {
            Logger.Current.Debug($"Add buffer file {file.Name}");

            // Only the file name is kept, so two files with the same name map to one path and the
            // later copy overwrites the earlier.
            string path = Path.Combine(info.FullName, file.Name);

            // File.Create rejects a buffer size of zero, so empty files take this branch and are
            // only created or truncated.
            if (file.SizeInBytes == 0)
            {
                File.Create(path).Dispose(); //create empty file
            }
            else
            {
                // SizeInBytes serves only as the write buffer size, not as a preallocation.
                using (FileStream destStream = File.Create(path, file.SizeInBytes))
                using (Stream srcStream = file.Open())
                {
                    srcStream.CopyTo(destStream);
                }
            }
        }

        public void Remove(IStoredFile file)
        {
            Logger.Current.Debug($"Remove buffer file {file.Name}");

            string path = Path.Combine(info.FullName, file.Name);

            // Removing a file that is already gone does nothing.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public IStoredFile GetOrNull(string name)
        {
            Logger.Current.Debug($"Reading buffer file {name}");

            string path = Path.Combine(info.FullName, name);

            // A missing file gives null, not an exception.
            if (!File.Exists(path))
            {
                return null;
            }

            return new DiskStoredFile(new FileInfo(path));
        }
    }
}
