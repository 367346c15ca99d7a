/*
 * Settable start and end positions with a PortionHash, forming one entry of
 * CompleteFileInformation.FileChunks.
 */
namespace Agents.Valvatix.Module.Dto
{
    public class FileChunks
    {
        public int FilePortionStart { get; set; }

        public int FilePortionEnd { get; set; }

        public string PortionHash { get; set; }
    }
}
