using System;

namespace Agents.Valvatix.Module.Core.CommandExcutionResultModel
{
    public sealed class RepeatCommandExecutionResults : CommandExecutionResult
    {
        public RepeatCommandExecutionResults(string state, TimeSpan repeatAfter)
        {
            State = state;
            RepeatAfter = repeatAfter;
        }
        
        public TimeSpan RepeatAfter { get; }
        public string State { get; }
        public override void Accept(IExecutionResultVisitor visitor) => visitor.Visit(this);
    }
}
