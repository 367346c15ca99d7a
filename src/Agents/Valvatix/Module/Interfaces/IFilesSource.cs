using System.Collections.Generic;

namespace Agents.Valvatix.Module.Interfaces
{
    public interface IFilesSource
    {
        string Description { get; }
        string Id { get; }

        /// <summary>
        /// Files are exposed through IStoredFile rather than file system types.
        /// </summary>
        IEnumerable<IStoredFile> Files { get; }
    }
}
