namespace Agents.Valvatix.Module.Core
{
    public interface IDaemonStartAction
    {
        /// <summary>
        /// Success or failure comes back as a bool, following the Try pattern.
        /// </summary>
        bool TryPerform(AgentContext context);
    }
}
