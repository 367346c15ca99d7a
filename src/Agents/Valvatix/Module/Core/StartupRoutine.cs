/*
 * Holds start actions that have not yet succeeded and retries them each time Perform is called; an
 * action is dropped once its TryPerform returns true. IsDone is true when none remain, including
 * when none were ever added.
 */
using System.Collections.Generic;
using System.Linq;

namespace Agents.Valvatix.Module.Core
{
    public class StartupRoutine
    {
        private readonly AgentContext context;

        private readonly List<IDaemonStartAction> undoneStartActions = new List<IDaemonStartAction>();

        public StartupRoutine(AgentContext context)
        {
            this.context = context;
        }

        public void AddActions(params IDaemonStartAction[] startActions)
        {
            undoneStartActions.AddRange(startActions);
        }

        public bool IsDone => !undoneStartActions.Any();

        public void Perform()
        {
            if (!undoneStartActions.Any())
            {
                return;
            }

            // Iterates over a copy because removing items from the list while enumerating it
            // directly would throw. One failing action does not stop the others from being tried.
            foreach (IDaemonStartAction undoneAction in undoneStartActions.ToArray())
            {
                if (undoneAction.TryPerform(context))
                {
                    undoneStartActions.Remove(undoneAction);
                }
            }
        }
    }
}
