using System;
using System.Linq;
using Agents.Valvatix.Module.Api;
using Agents.Valvatix.Module.CommandHandlers.Upload;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;

namespace Agents.Valvatix.Module.CommandHandlers.GetLogList
{
    /// <summary>
    /// Класс последовательно опрашивает все источники файлов (через FilesSources в настройках) о файлах, которые можно отправить на сервак.
    /// </summary>
    public class GetLogListCommandHandler: ICommandHandler
    {
        public const string Name = "GetLogsList";
        private readonly ILogger logger = Logger.Current;

        public CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = default(string))
        {
            var filter = LogFilter.Deserialize(args);
            var fileStorages = FileSourceHelper.SelectInfosFor(context.Settings.FilesSources, filter);

            logger.Info("Send storedFile list: " + string.Join(",", fileStorages.Select(x => x.Name)), true);

            try
            {
                context.Api.SetLogList(new LogListCommandResults(commandId, fileStorages.ToArray()));

                return CommandExecutionResult.CreateDone();
            }
            catch (Exception e)
            {
                return CommandExecutionResult.CreateFailed(e);
            }
        }
    }
}
