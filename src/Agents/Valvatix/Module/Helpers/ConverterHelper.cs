using Agents.Valvatix.Module.Dto;

namespace Agents.Valvatix.Module.Helpers
{
    public class ConverterHelper
    {
        /// <summary>
        /// Copies only the version id and the portion bounds; every other field of the upload
        /// arguments keeps its default.
        /// </summary>
        public static UploadFileArguments InitializeUploadFileArguments(FilePortionToDownload filePortionToDownload)
        {
            var uploadFileArgument = new UploadFileArguments
            {
                FileVersionId = filePortionToDownload.FileVersionId,
                FilePortionStart = filePortionToDownload.FilePortionStart,
                FilePortionEnd = filePortionToDownload.FilePortionEnd
            };
            return uploadFileArgument;
        }
    }

}
