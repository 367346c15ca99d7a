using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.Core.CommandExcutionResultModel
{
    public class LogCommandResultVisitor : IExecutionResultVisitor
    {
        private readonly ILogger logger;
        public LogCommandResultVisitor(ILogger logger)
        {
            this.logger = logger;
        }
        public void Visit(DoneCommandExecutionResults result) => logger.Info("Command is finished: " + result.Comment, true);
        public void Visit(FailedCommandExecutionResult result) => logger.Error("Command is failed: " + result.Comment, true);
        public void Visit(RepeatCommandExecutionResults result) => logger.Info($"Command is pending for {result.RepeatAfter}", important: false);
    }
}
