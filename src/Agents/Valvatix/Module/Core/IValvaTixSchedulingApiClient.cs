using System;
using System.Collections.Generic;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Api;

namespace Agents.Valvatix.Module.Core
{
    /// <summary>
    /// Same calls as IValvaTixApi but returning void, so commands sent back by the server are not
    /// returned. Only DownloadPortionFile returns data.
    /// </summary>
    public interface IValvaTixSchedulingApiClient
    {
        void Check();
        void SendClientInfo(AgentInfo info);
        void SendCommandStatuses(params CommandStatus[] statuses);
        void SetLogList(LogListCommandResults logListCommandResults);
        void SetSourceList(LogSourcesList sourceList);
        /// <summary>
        /// Reports the outcome through its bool, unlike SendCommandStatuses.
        /// </summary>
        bool TrySendCommandStatus(Guid commandId, CommandState state, string message);
        void UploadPart(UploadPartArgs args);
        void InstallFileOperation(string message);
        void GetListOfAllFileChunks(List<CompleteFileInformation> completeFileInformation);
        IncomingFileEntity DownloadPortionFile(UploadFileArguments uploadFileArguments);
    }
}
