using System.Collections.Generic;
using System.Linq;
using Agents.Valvatix.Module.Interfaces;
using System.IO;

namespace Agents.Valvatix.Module
{
    public class DirectoryFilesSource : IFilesSource
    {
        private readonly DirectoryInfo info;

        public string Description
        {
            get;
        }

        public string Id
        {
            get;
        }

        public IEnumerable<IStoredFile> Files
        {
            get
            {
                // A missing directory yields an empty list instead of throwing; call
                // ThrowIfIsInvalid to fail early.
                if (!info.Exists)
                {
                    return new IStoredFile[] { };
                }

                // Lazy: each read of Files rescans the directory and lists only its top-level
                // files.
                return info.EnumerateFiles().Select(f => new DiskStoredFile(f));
            }
        }
        
        public DirectoryFilesSource(string id, string description, string path) : this(id, description, new DirectoryInfo(path))
        {
        }

        public void ThrowIfIsInvalid()
        {
            if (!info.Exists)
            {
                throw new DirectoryNotFoundException();
            }
        }

        public DirectoryFilesSource(string id, string description, DirectoryInfo info)
        {
            this.info = info;
            Id = id;
            Description = description;
        }
    }
}
