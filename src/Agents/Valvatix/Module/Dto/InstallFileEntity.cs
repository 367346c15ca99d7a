/*
 * Settable data object with a file name, extension, software type and file hash, all plain
 * properties without validation.
 */
using Agents.Valvatix.Module.Enum;

namespace Agents.Valvatix.Module.Dto
{
    public class InstallFileEntity
    {
        public string FileName { get; set; }

        public FileExtension FileExtension { get; set; }

        public SoftwareType SoftwareType { get; set; }

        public string FileHash { get; set; }
    }
}
