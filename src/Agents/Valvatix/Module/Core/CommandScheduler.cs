/*
 * Keeps pending commands in a CommandQueue and runs them through handlers from the library,
 * reporting each state change to the server through its own ValvaTixSchedulingApiClient. Plan
 * enqueues received commands and reports them Scheduled; ExecuteNext, called by the daemon on each
 * tick, dequeues due commands one at a time and hands each to Execute. Execute reports Running
 * before invoking the handler, requeues the command when that report fails, and requeues repeat
 * results with a new schedule time. Cancellation either removes a queued command or, for the
 * running one, sets a flag that Execute reads.
 */
using Agents.Valvatix.Module.Api;

namespace Agents.Valvatix.Module.Core
{
    using Dto;
    using Interfaces;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using CommandExcutionResultModel;
    using ILogger = Interfaces.ILogger;

    public class CommandScheduler : ICommandScheduler
    {
        private readonly CommandQueue commandQueue;

        private readonly IValvaTixSchedulingApiClient schedulingApiClientClient;

        private readonly AgentContext context;

        private readonly ILogger logger;

        private readonly Func<DateTime> getDateFunc;

        /// <summary>
        /// Id of the command inside Execute, set and cleared by ExecuteNext. It lets TryCancel and
        /// CancelAll recognise a cancel aimed at the running command, for example one from a
        /// handler through AgentContext.Scheduler.
        /// </summary>
        private Guid? currentExecutingId;

        /// <summary>
        /// Set by cancel calls for the running command and read by Execute. It is reset in
        /// ExecuteNext's finally, so it never carries over to the next command.
        /// </summary>
        private bool needToCancelCurrentExecutigCommand;

        public CommandScheduler(
            IValvaTixApi apiClient,
            CommandHandlerLibrary handlerLibrary,
            AgentSettings settings,
            Func<DateTime> getDateFunc = null)
        {
            commandQueue = new CommandQueue();
            this.getDateFunc = getDateFunc ?? (() => DateTime.Now);
            logger = Logging.Logger.Current;
            // This scheduler builds its own API client and context with itself as Scheduler,
            // separate from the client AgentDaemon creates over the same scheduler.
            schedulingApiClientClient = new ValvaTixSchedulingApiClient(apiClient, this);
            context = new AgentContext(handlerLibrary, settings, this, schedulingApiClientClient);
        }

        public void Plan(Command[] commands)
        {
            foreach (Command command in commands)
            {
                commandQueue.Enqueue(PendingCommand.CreateForFirstExecution(command));
            }

            // Statuses go out in one batch after all commands are queued; an empty input still
            // calls SendCommandStatuses with an empty array.
            schedulingApiClientClient.SendCommandStatuses(commands
                .Select(c => new CommandStatus(c.Id, CommandState.Scheduled, "")).ToArray());
        }

        /// <summary>
        /// Returns how many commands were taken from the queue, not how many succeeded. It stops
        /// early with the loop index when nothing is due and otherwise returns maxExecutionCount; a
        /// zero or negative maximum is returned unchanged without dequeuing.
        /// </summary>
        public int ExecuteNext(int maxExecutionCount)
        {
            var executed = 0;

            for (var index = 0; index < maxExecutionCount; index++)
            {
                // The clock is read again on each iteration. A command that Execute puts back with
                // no schedule time is immediate, so it can be dequeued again within this same
                // call.
                PendingCommand pendingCommand = commandQueue.DequeueOrNull(getDateFunc());
                if (pendingCommand == null)
                {
                    return index;
                }

                try
                {
                    currentExecutingId = pendingCommand.Command.Id;
                    if (Execute(pendingCommand))
                    {
                        executed++;
                    }

                    logger.Info("Command was handled: " + pendingCommand.Command.ToInfoLogString());
                }
                catch (Exception ex)
                {
                    // Execute catches handler exceptions itself, so this catch covers failures
                    // outside the handler, such as a throwing handler lookup or status send.
                    logger.Error("Error on execute: " + pendingCommand.Command.ToInfoLogString(), ex);
                }
                finally
                {
                    currentExecutingId = null;
                    needToCancelCurrentExecutigCommand = false;
                }
            }

            return maxExecutionCount;
        }

        public bool TryCancel(Guid id)
        {
            // For the running command, only the flag is set and true is returned; any Canceled
            // status is left to Execute.
            if (currentExecutingId == id)
            {
                needToCancelCurrentExecutigCommand = true;
                return true;
            }

            // A queued command is removed before its status is sent, so it stays removed even when
            // the send fails and false is returned. An id that is neither running nor queued
            // returns false.
            if (commandQueue.DequeueOrNull(id) == null)
            {
                return false;
            }

            return schedulingApiClientClient.TrySendCommandStatus(id, CommandState.Canceled, "Canceled");
        }

        /// <summary>
        /// Drains every queued command and reports them all in one Canceled batch; the running
        /// command is only flagged and is not part of that batch.
        /// </summary>
        public void CancelAll()
        {
            if (currentExecutingId != null)
            {
                needToCancelCurrentExecutigCommand = true;
            }

            var canceledCommandIds = new System.Collections.Generic.List<Guid>();
            while (commandQueue.Count > 0)
            {
                PendingCommand pendingCommand = commandQueue.DequeueOrNull();
                canceledCommandIds.Add(pendingCommand.Command.Id);
            }

            schedulingApiClientClient.SendCommandStatuses(
                canceledCommandIds.Select(c => new CommandStatus(c, CommandState.Canceled, "Canceled with other")).ToArray());
        }

        private bool Execute(PendingCommand pendingCommand)
        {
            Command command = pendingCommand.Command;
            // A new handler instance is created for every execution, found by case-insensitive
            // name.
            ICommandHandler commandHandler = context.HandlerLibrary.CreateOrNull(command.Name);
            if (commandHandler == null)
            {
                logger.Warn("Unknown command " + command.Name);
                // If the NotFound report cannot be sent, the command is put back so the report is
                // retried on a later dequeue.
                if (!schedulingApiClientClient.TrySendCommandStatus(
                    command.Id,
                    CommandState.NotFound,
                    "Unknown command " + command.Name))
                {
                    commandQueue.Enqueue(pendingCommand);
                }

                return false;
            }

            if (needToCancelCurrentExecutigCommand)
            {
                logger.Info($"Command {command.Id} canceled manualy");
                schedulingApiClientClient.TrySendCommandStatus(command.Id, CommandState.Canceled, "Command canceled manualy");
                return false;
            }

            // The handler runs only after the Running status has been sent successfully; otherwise
            // the command is requeued unchanged for a later attempt.
            if (!schedulingApiClientClient.TrySendCommandStatus(
                command.Id,
                CommandState.Running,
                "Starting  command " + command.Name))
            {
                commandQueue.Enqueue(pendingCommand);
                return false;
            }

            var stopwatch = Stopwatch.StartNew();
            try
            {
                logger.Info($"Attempt execute command: {command}");

                // State is null on the first run and, on repeats, the state the handler returned
                // the previous time.
                CommandExecutionResult result = commandHandler.Execute(command.Arguments, context, command.Id, pendingCommand.State);

                // Both visitors run inside the try, so an exception from logging or status sending
                // is also reported as Faulted.
                result.Accept(new LogCommandResultVisitor(logger));
                result.Accept(new SendCommandStatusVisitor(schedulingApiClientClient, command));

                // A repeat result normally requeues the command; if a cancel arrived while the
                // handler ran, Canceled is sent instead and the chain ends. For other result types
                // the flag has no effect here.
                if (result is RepeatCommandExecutionResults repeatCommand)
                {
                    if (needToCancelCurrentExecutigCommand)
                    {
                        schedulingApiClientClient.SendCommandStatuses(
                            new[] { new CommandStatus(command.Id, CommandState.Canceled, "Canceled manualy") });
                    }
                    else
                    {
                        // The schedule base is DateTime.Now, not getDateFunc; e.g. a RepeatAfter
                        // of 10 s at 12:00:00 gives ScheduleAt 12:00:10, which the next dequeue
                        // compares against the injected clock.
                        commandQueue.Enqueue(PendingCommand.CreateForRepeatExecution(command, repeatCommand, DateTime.Now));
                    }
                }

                logger.Info($"Operation {command.Name} take {stopwatch.ElapsedMilliseconds} ms");

                // True means the handler ran and returned a result, whatever that result was.
                return true;
            }
            catch (Exception ex)
            {
                logger.Error($"Error on execute command: {command}", ex);

                schedulingApiClientClient.TrySendCommandStatus(
                    command.Id,
                    CommandState.Faulted,
                    $"Unhandled exception on execute command: {ex.Message}");

                logger.Info($"Operation {command.Name} take {stopwatch.ElapsedMilliseconds} ms");

                return false;
            }
        }
    }
}
