using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Valvatix.Module.Api;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using NLog;

namespace Agents.Valvatix.Module.Core
{
    public class ValvaTixSchedulingApiClient : IValvaTixSchedulingApiClient
    {
        private readonly IValvaTixApi api;
        private readonly ICommandScheduler scheduler;
        private readonly Agents.Valvatix.Module.Interfaces.ILogger logger;

        public ValvaTixSchedulingApiClient(IValvaTixApi api, ICommandScheduler scheduler)
        {
            this.api = api;
            this.scheduler = scheduler;
            logger = Agents.Valvatix.Module.Logging.Logger.Current;
        }

        public bool TrySendCommandStatus(Guid commandId, CommandState state, string message)
        {
            try
            {
                SendCommandStatuses(new[]
                {
                    new CommandStatus(commandId, state, message)
                });
                return true;
            }
            catch (Exception e)
            {
                logger.Error($"Error on send {nameof(CommandState)}: {state} for: {commandId}", e, false);
                return false;
            }
        }

        public void SendCommandStatuses(params CommandStatus[] statuses)
        {
            SendAndEnqueueCommands(() => api.SendCommandStatuses(statuses));
        }

        public void SendClientInfo(AgentInfo info)
        {
            SendAndEnqueueCommands(() => api.SendClientInfo(info));
        }

        public void Check() { SendAndEnqueueCommands(() => api.Check()); }

        public void UploadPart(UploadPartArgs args)
        {
            SendAndEnqueueCommands(()=>api.UploadPart(args));
        }

        public void InstallFileOperation(string message)
        {
            SendAndEnqueueCommands(() => api.InstallFileOperation(message));
        }

        public void GetListOfAllFileChunks(List<CompleteFileInformation> completeFileInformation)
        {
            SendAndEnqueueCommands(() => api.GetAllListOfAllFileChunks(completeFileInformation));
        }

        public IncomingFileEntity DownloadPortionFile(UploadFileArguments uploadFileArguments)
        {
            return api.DownloadFilePortion(uploadFileArguments);
        }

        public void SetSourceList(LogSourcesList sourceList)
        {
            SendAndEnqueueCommands(() => api.SetSourceList(sourceList));
        }

        public void SetLogList(LogListCommandResults logListCommandResults)
        {
            SendAndEnqueueCommands(() => api.SetLogList(logListCommandResults));
        }

        private void SendAndEnqueueCommands(Func<Command[]> sendAction)
        {
            var commands = sendAction.Invoke();
            if (commands.Any())
            {
                scheduler.Plan(commands);
            }
        }
    }
}
