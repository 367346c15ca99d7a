/*
 * Wraps an array of CommandStatus values as one object; the array is stored as given.
 */
using Agents.Valvatix.Module.Api;

namespace Agents.Valvatix.Module.Dto
{
    public class CommandStatuses
    {
        public CommandStatuses(CommandStatus[] statuses)
        {
            Statuses = statuses;
        }

        public CommandStatus[] Statuses { get; }
    }
}
