using System;
using System.Linq;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Agents.Valvatix.Module.Api;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.CommandHandlers.GetSourceList
{    
    public class GetSourceListCommandHandler:ICommandHandler
    {
        public const string Name = "GetLogSourcesList";
        public CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = default(string))
        {
            var result = new LogSourcesList
                             {CommandId = commandId,
                                 Sources = context.Settings
                                 .FilesSources.Select(s => new LogSourceInfo(s)).ToArray()
                             };

            try
            {
                context.Api.SetSourceList(result);
                return CommandExecutionResult.CreateDone();
            }
            catch (Exception e)
            {
                return CommandExecutionResult.CreateFailed(e);
            }

        }
    }

}
