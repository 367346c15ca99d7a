using Agents.Valvatix.Module.Interfaces;
using System.IO;
using System;

namespace Agents.Valvatix.Module
{
    public class DiskStoredFile : IStoredFile
    {
        private readonly FileInfo info;

        public DateTime Edited => info.LastWriteTimeUtc;

        /// <summary>
        /// Cast to int, so lengths above int.MaxValue (about 2 GB) do not fit.
        /// </summary>
        public int SizeInBytes => (int)info.Length;

        public string Name => info.Name;

        /// <summary>
        /// FileShare.ReadWrite lets the file be read while another process still has it open for
        /// writing.
        /// </summary>
        public Stream Open() => info.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

        public DiskStoredFile(FileInfo info)
        {
            this.info = info;
        }
    }
}
