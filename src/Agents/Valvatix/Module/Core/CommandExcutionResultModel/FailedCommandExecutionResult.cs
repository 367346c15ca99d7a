namespace Agents.Valvatix.Module.Core.CommandExcutionResultModel
{
    public sealed class FailedCommandExecutionResult : CommandExecutionResult
    {
        public FailedCommandExecutionResult(string comment)
        {
            Comment = comment;
        }
        public string Comment { get; }
        public override void Accept(IExecutionResultVisitor visitor) => visitor.Visit(this);
        public override string ToString()
        {
            return "Command Failed: " + Comment;
        }
    }
}
