using Agents.Valvatix.Module.CommandHandlers.AutoUpdate;
using Agents.Valvatix.Module.CommandHandlers.Cancel;
using Agents.Valvatix.Module.CommandHandlers.GetInfoCommand;
using Agents.Valvatix.Module.CommandHandlers.GetLogList;
using Agents.Valvatix.Module.CommandHandlers.RestartService;
using Agents.Valvatix.Module.CommandHandlers.GetSourceList;
using Agents.Valvatix.Module.CommandHandlers.Upload;
using Agents.Valvatix.Module.Core;

namespace Agents.Valvatix.Module
{
    public static class ValvatixAgentServiceHelper
    {
        /// <summary>
        /// Builds a new library on each call. The strings are the command names that incoming
        /// commands must match, and several differ from their handler names, e.g. "GetLogs" runs
        /// UploadCommandHandler and "GetLogSourcesList" runs GetSourceListCommandHandler.
        /// </summary>
        public static CommandHandlerLibrary GetCommandHandlerLibrary()
        {
            return new CommandHandlerLibrary(new[]
            {
                CommandHandlerFactory.CreateFor<GetLogListCommandHandler>("GetLogsList"),
                CommandHandlerFactory.CreateFor<GetInfoCommandHandler>("GetInfo"),
                CommandHandlerFactory.CreateFor<GetSourceListCommandHandler>("GetLogSourcesList"),
                CommandHandlerFactory.CreateFor<CancelCommandHandler>("Cancel"),
                CommandHandlerFactory.CreateFor<UploadCommandHandler>("GetLogs"),
                CommandHandlerFactory.CreateFor<RestartWindowsServiceComandHandler>("RestartService"), 
                CommandHandlerFactory.CreateFor<GetPartOfFileCommandHandler>("GetPartOfFile"),
                CommandHandlerFactory.CreateFor<AllFileChunkListCommandHandler>("RequestAllFileChunkList"),
                CommandHandlerFactory.CreateFor<InstallFileCommandHandler>("InstallFile")
            });
        }
    }
}
