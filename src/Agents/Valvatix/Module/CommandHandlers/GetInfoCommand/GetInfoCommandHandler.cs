using System;
using Agents.Valvatix.Module.Api;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Agents.Valvatix.Module.Interfaces;


namespace Agents.Valvatix.Module.CommandHandlers.GetInfoCommand
{
    public struct CommandInfo
    {
        public string Name { get; set; }
        public int Version { get; set; }
    }

    public class GetInfoCommandHandler : ICommandHandler
    {
        public const string Name = "GetInfo";

        public CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = default(string))
        {
            var info = AgentInfo.Create(context.Settings, context.HandlerLibrary);
            context.Api.SendClientInfo(info);
            return CommandExecutionResult.CreateDone();
        }
    }
}
