namespace Agents.Valvatix.Module.Core.CommandExcutionResultModel
{
    public sealed class DoneCommandExecutionResults : CommandExecutionResult
    {
        public DoneCommandExecutionResults(string comment)
        {
            Comment = comment;
        }
        public string Comment { get; }
        public override void Accept(IExecutionResultVisitor visitor) => visitor.Visit(this);
    }
}
