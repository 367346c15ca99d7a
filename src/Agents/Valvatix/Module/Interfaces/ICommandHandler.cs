using System;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;

namespace Agents.Valvatix.Module.Interfaces
{
    public interface ICommandHandler
    {
        /// <summary>
        /// state is optional and is null when omitted.
        /// </summary>
        CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = null);
    }
}
