/*
 * Settable data object carrying a byte array of file data with its file version id, portion hash,
 * and start and end positions.
 */
namespace Agents.Valvatix.Module.Dto
{
    public class IncomingFileEntity
    {
        public string FileVersionId { get; set; }

        public string PortionHash { get; set; }

        public byte[] FileData { get; set; }

        public int FilePortionStart { get; set; }

        public int FilePortionEnd { get; set; }
    }
}
