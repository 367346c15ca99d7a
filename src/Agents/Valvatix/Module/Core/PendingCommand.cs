/*
 * Pairs a command with the handler state to resume from and an optional time before which the
 * queue will not return it; a null ScheduleAt means it runs as soon as it is dequeued. Instances
 * come only from the three factory methods.
 */
using System;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Agents.Valvatix.Module.Dto;

namespace Agents.Valvatix.Module.Core
{
    public class PendingCommand
    {
        public static PendingCommand CreateForFirstExecution(Command command)
        {
            return new PendingCommand(command, null, null);
        }

        public static PendingCommand CreateForFirstExecution(Command command, DateTime scheduleAt)
        {
            return new PendingCommand(command, null, scheduleAt);
        }

        /// <summary>
        /// E.g. baseTime 12:00:00 and RepeatAfter 5 minutes give ScheduleAt 12:05:00, with the
        /// handler's returned State carried into the next run.
        /// </summary>
        public static PendingCommand CreateForRepeatExecution(Command command, RepeatCommandExecutionResults repeatParams, DateTime baseTime)
        {
            return new PendingCommand(command, repeatParams.State, baseTime + repeatParams.RepeatAfter);
        }

        private PendingCommand(Command command, string state, DateTime? scheduleAt)
        {
            Command = command;
            State = state;
            ScheduleAt = scheduleAt;
        }

        public Command Command { get; }

        public string State { get; }

        public DateTime? ScheduleAt { get; }
    }
}
