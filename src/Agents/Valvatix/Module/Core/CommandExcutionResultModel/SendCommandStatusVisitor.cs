using Agents.Valvatix.Module.Api;

namespace Agents.Valvatix.Module.Core.CommandExcutionResultModel
{
    public class SendCommandStatusVisitor : IExecutionResultVisitor
    {
        private readonly IValvaTixSchedulingApiClient api;
        private readonly Dto.Command command;
        public SendCommandStatusVisitor(IValvaTixSchedulingApiClient api, Dto.Command command)
        {
            this.api = api;
            this.command = command;
        }
        public void Visit(DoneCommandExecutionResults result)
        {
            api.TrySendCommandStatus(command.Id, CommandState.Finished, result.Comment ?? "" );
        }
        public void Visit(FailedCommandExecutionResult result)
        {
            api.TrySendCommandStatus(command.Id, CommandState.Faulted, result.Comment ?? "");
        }
        public void Visit(RepeatCommandExecutionResults result) {}
    }
}
