/*
 * Settable data object for one file version: its identifiers, hash, software type, version string
 * and extension, plus the FileChunks list of per-chunk ranges and hashes and an UploadSpeed.
 */
using Agents.Valvatix.Module.Enum;
using System.Collections.Generic;

namespace Agents.Valvatix.Module.Dto
{
    public class CompleteFileInformation
    {
        public string FileVersionId { get; set; }

        public int FileVersionTotalSumm { get; set; }

        public string PortionHash { get; set; }

        public SoftwareType SoftwareType { get; set; }

        public string VersionString { get; set; }

        public FileExtension FileExtension { get; set; }

        public List<FileChunks> FileChunks { get; set; }

        public UploadSpeed UploadSpeed { get; set; }
    }
}
