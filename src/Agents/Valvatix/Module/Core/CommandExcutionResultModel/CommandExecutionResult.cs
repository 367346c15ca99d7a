using System;

namespace Agents.Valvatix.Module.Core.CommandExcutionResultModel
{
    public abstract class CommandExecutionResult
    {
        public static DoneCommandExecutionResults CreateDone(string comments = null) => new DoneCommandExecutionResults(comments ?? "");
        public static FailedCommandExecutionResult CreateFailed(Exception e) => new FailedCommandExecutionResult(e.Message);
        public static FailedCommandExecutionResult CreateFailed(string reason) => new FailedCommandExecutionResult(reason);
        public static RepeatCommandExecutionResults CreateRepeat(string state, TimeSpan repeatAfter) => new RepeatCommandExecutionResults(state, repeatAfter);
        public abstract void Accept(IExecutionResultVisitor visitor);
    }
}
