namespace Agents.Valvatix.Module.Core.CommandExcutionResultModel
{
    /// <summary>
    /// One overload per result kind. A new result type needs its own Visit here.
    /// </summary>
    public interface IExecutionResultVisitor
    {
        void Visit(DoneCommandExecutionResults result);
        void Visit(FailedCommandExecutionResult result);
        void Visit(RepeatCommandExecutionResults result);
    }
}
