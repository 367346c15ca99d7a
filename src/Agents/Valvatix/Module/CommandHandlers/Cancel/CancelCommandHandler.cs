using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Agents.Valvatix.Module.Interfaces;
using System;


namespace Agents.Valvatix.Module.CommandHandlers.Cancel
{
    public class CancelCommandHandler : ICommandHandler
    {
        public const string Name = "Cancel";
        public CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = default(string))
        {
            var argsEntity = ComandIdsArgs.Deserialize(args);
            if (argsEntity.IsEmpty)
            {
                context.Scheduler.CancelAll();
                return CommandExecutionResult.CreateDone();
            }

            var hasDone = false;
            foreach (var commandIdToCancel in argsEntity.CommandIds)
            {
                hasDone = context.Scheduler.TryCancel(commandIdToCancel) || hasDone;
            }

            return hasDone
                ? CommandExecutionResult.CreateDone()
                : CommandExecutionResult.CreateFailed("Commands cannot be canceled");

        }
    }
}
