/*
 * Settable arguments naming a file version and the start and end positions of a portion.
 */
namespace Agents.Valvatix.Module.Dto
{
    public class UploadFileArguments
    {
        public string FileVersionId { get; set; }

        public int FilePortionStart { get; set; }

        public int FilePortionEnd { get; set; }
    }
}
