using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using Newtonsoft.Json;
using ICommandHandler = Agents.Valvatix.Module.Interfaces.ICommandHandler;

namespace Agents.Valvatix.Module.CommandHandlers.Upload
{
    public class UploadCommandHandler : ICommandHandler
    {
        public const string Name = "GetLogs"; // NOT CHANGE IT!

        private GetLogsArgs args;
        private AgentContext context;
        private Guid commandId;
        private string state;

        public Core.CommandExcutionResultModel.CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = null)
        {
            UploadCommandHandlerState st = null;
            try
            {
                this.args = GetLogsArgs.Deserialize(args);
                this.context = context;
                this.commandId = commandId;
                this.state = state;

                var allPaths = GetFiltredLogs();

                if (state != null)
                {
                    st = UploadCommandHandlerState.Deserialize(state);
                }
                else if (allPaths.Any())
                {
                    st = UploadCommandHandlerState.CreateStartupStateFor(allPaths);
                }

                return (st != null) ? Execute(st) : Core.CommandExcutionResultModel.CommandExecutionResult.CreateDone();
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(st?.TemporaryFileName))
                {
                    var file = context.Settings.TempFolder.GetOrNull(st.TemporaryFileName);
                    if (file != null)
                    {
                        context.Settings.TempFolder.Remove(file);
                    }
                }

                return new Core.CommandExcutionResultModel.FailedCommandExecutionResult(ex.ToString());
            }
        }

        private Core.CommandExcutionResultModel.CommandExecutionResult Execute(UploadCommandHandlerState state)
        {
            var interPortionDelay = TimeSpan.FromMilliseconds(args.UploadSettings.InterPortionDelay);

            IStoredFile file = null;
            if (state.IsFileBegin)
            {
                var origin = context.Settings.FilesSources.FindOrNullBy(state.InProcess);
                if (origin == null)
                {
                    if (state.PartsSent == 0)
                    {
                        return state.CreateSendNextFileResult(interPortionDelay);
                    }
                    
                    return Core.CommandExcutionResultModel.CommandExecutionResult.CreateFailed($"File {state.InProcess} not found");
                }
                var tempFile = new FileCopy(origin, Guid.NewGuid().ToString());
                state.TemporaryFileName = tempFile.Name;
                context.Settings.TempFolder.Add(tempFile);
            }

            if (string.IsNullOrWhiteSpace(state.TemporaryFileName))
            {
                return new Core.CommandExcutionResultModel.FailedCommandExecutionResult("TemporaryFileName is missed at the state");
            }
            file = context.Settings.TempFolder.GetOrNull(state.TemporaryFileName);
            if (file == null)
            {
                return new Core.CommandExcutionResultModel.FailedCommandExecutionResult("Temporary file is missed");
            }
            var maxPortionSize = args.UploadSettings.MaxPortionSize ?? context.Settings.BaseUploadSettings.MaxPortionSizeInBytes;
            var filePortion = new FilePortion(file, state, maxPortionSize);

            var uploadPartArgs = new UploadPartArgs
            {
                CommandId = commandId,
                LogName = state.InProcess.LogName,
                PartsSent = state.PartsSent,
                Portion = filePortion.GetPortion(),
                SourceId = state.InProcess.SourceId,
                TotalPortionsCount = filePortion.TotalPortionsCount
            };

            try {
                Logger.Current.Trace("Valvatix agent start upload");
                context.Api.UploadPart(uploadPartArgs);
            }
            catch (ValvaTixHttpException exception)
            {
                if (state.FailureAttempt > 5)
                {
                    var comment = "Ошибка на точке, текущая информация: " + GetIpAddress() + ". ";
                    if (exception.StatusCode == HttpStatusCode.Forbidden)
                    {
                        comment += "Похоже на куратор, попробуйте снова, если повторится еще раз - сообщите специалисту по информационной безопасности.";
                    }

                    return Core.CommandExcutionResultModel.CommandExecutionResult.CreateFailed("[Resp] " + comment +  ". Exception: " + exception.Message);
                }

                return state.CreateRetryBecauseOfFailure(TimeSpan.FromSeconds(2));
            }
            catch (HttpRequestException ex)
            {
                return Core.CommandExcutionResultModel.CommandExecutionResult.CreateFailed("[HttpRequestException]" + ex.Message);
            }

            if (!filePortion.IsLast)
            {
                return state.CreateContinueSendThisFileResult(interPortionDelay);
            }

            context.Settings.TempFolder.Remove(file);

            return state.Remained.Length > 0
                ? state.CreateSendNextFileResult(interPortionDelay)
                : Core.CommandExcutionResultModel.CommandExecutionResult.CreateDone();
        }

        private IList<LogPath> GetFiltredLogs()
        {
            var allPaths = context.Settings.FilesSources.SelectPathsFor(args.Filter);
            if (args.LogPaths?.Length > 0)
            {
                allPaths = allPaths.Where(p => args.LogPaths.Any(l =>
                    string.Compare(l.SourceId, p.SourceId, StringComparison.InvariantCultureIgnoreCase) == 0 && string.Compare(l.LogName, p.LogName, StringComparison.InvariantCultureIgnoreCase) == 0)).ToList();
            }
            return allPaths;
        }
        
        private static string GetIpAddress()
        {
            return JsonConvert.SerializeObject(Dns.GetHostAddresses(Dns.GetHostName()).Select(ipAddress => ipAddress.ToString()).ToList());
        }
    }
}
