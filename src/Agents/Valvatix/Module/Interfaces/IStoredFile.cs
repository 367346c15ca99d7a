using System;
using System.IO;

namespace Agents.Valvatix.Module.Interfaces
{
    /// <summary>Represents a file, decoupling from FileInfo</summary>
    public interface IStoredFile
    {
        DateTime Edited { get; }
        /// <summary>
        /// An int size limits a file to int.MaxValue bytes, about 2 GB.
        /// </summary>
        int SizeInBytes { get; }

        Stream Open();

        string Name { get; }
    }
}
