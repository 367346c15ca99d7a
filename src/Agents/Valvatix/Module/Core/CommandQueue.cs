/*
 * Holds pending commands in a list in insertion order and offers three ways to take one out: the
 * oldest entry, the entry for a given command id, or the next entry due at a given time. Removal
 * is by the found reference, and every method returns null rather than throwing when nothing
 * matches.
 */
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agents.Valvatix.Module.Core
{
    public sealed class CommandQueue
    {
        private readonly List<PendingCommand> commands = new List<PendingCommand>();

        public int Count => commands.Count;

        public void Enqueue(PendingCommand pendingCommand)
        {
            commands.Add(pendingCommand);
        }

        public PendingCommand DequeueOrNull()
        {
            PendingCommand pendingCommand = commands.FirstOrDefault();
            if (pendingCommand == null)
            {
                return null;
            }

            commands.Remove(pendingCommand);
            return pendingCommand;
        }

        public PendingCommand DequeueOrNull(Guid id)
        {
            PendingCommand pendingCommand = commands.FirstOrDefault(c => c.Command.Id == id);
            if (pendingCommand == null)
            {
                return null;
            }

            commands.Remove(pendingCommand);
            return pendingCommand;
        }

        /// <summary>
        /// Immediate commands (no ScheduleAt) win, in insertion order; otherwise the earliest due
        /// one is taken. E.g. with A at 10:00, B immediate and C at 09:00, calls at 09:30 return B,
        /// then C, then null until 10:00.
        /// </summary>
        public PendingCommand DequeueOrNull(DateTime baseTime)
        {
            PendingCommand immediateCommand = commands.FirstOrDefault(c => c.ScheduleAt == null);
            if (immediateCommand != null)
            {
                commands.Remove(immediateCommand);

                return immediateCommand;
            }

            PendingCommand scheduledCommand = commands.Where(c => c.ScheduleAt <= baseTime && c.ScheduleAt != null)
                .OrderBy(f => f.ScheduleAt)
                .FirstOrDefault();

            if (scheduledCommand != null)
            {
                commands.Remove(scheduledCommand);
            }

            return scheduledCommand;
        }
    }
}
