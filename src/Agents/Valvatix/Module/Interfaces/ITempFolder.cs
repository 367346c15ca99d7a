using System.Collections.Generic;

namespace Agents.Valvatix.Module.Interfaces
{
    public interface ITempFolder
    {
        IEnumerable<IStoredFile> Files { get; }

        void Add(IStoredFile file);

        void Remove(IStoredFile file);

        /// <summary>
        /// Returns null rather than throwing when no file has that name.
        /// </summary>
        IStoredFile GetOrNull(string name);
    }
}
