using System;
using System.IO;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.CommandHandlers.Upload
{
    public class FileCopy : IStoredFile
    {
        private readonly IStoredFile origin;

        public FileCopy(IStoredFile origin, string name)
        {
            this.origin = origin;
            Name = name;
        }

        public DateTime Edited => origin.Edited;
        public int SizeInBytes => origin.SizeInBytes;
        public Stream Open() => origin.Open();
        public string Name { get; }
    }
}
