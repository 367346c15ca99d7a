using System.Collections.Generic;
using Agents.Valvatix.Module.Api;
using Agents.Valvatix.Module.Dto;

namespace Agents.Valvatix.Module.Interfaces
{
    /// <summary>
    /// Most calls return the Command[] the server sends back. DownloadFilePortion returns file data
    /// instead.
    /// </summary>
    public interface IValvaTixApi
    {
        Command[] Check();
        Command[] SendClientInfo(AgentInfo info);
        Command[] SendCommandStatuses(params CommandStatus[] statuses);
        Command[] SetLogList(LogListCommandResults logListCommandResults);
        Command[] SetSourceList(LogSourcesList sourceList);
        Command[] UploadPart(UploadPartArgs args);
        Command[] GetAllListOfAllFileChunks(List<CompleteFileInformation> completeFileInformation);
        IncomingFileEntity DownloadFilePortion(UploadFileArguments uploadFileArguments);
        Command[] InstallFileOperation(string message);
    }
}
