/*
 * Settable data naming a file version and its software type, together with a start and end
 * position range.
 */
using Agents.Valvatix.Module.Enum;

namespace Agents.Valvatix.Module.Dto
{
    public class FilePortionToDownload
    {
        public string FileVersionId { get; set; }

        public SoftwareType SoftwareType { get; set; }

        public int FilePortionStart { get; set; }

        public int FilePortionEnd { get; set; }
    }
}
