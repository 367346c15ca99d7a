/*
 * Runs the agent on a timer. When the check interval has elapsed, a tick first completes the
 * startup actions and then asks the server for new commands; every tick also runs due commands and
 * reverts an expired temporary check interval. While any start action still fails, ticks return
 * early and no command is executed. The constructor builds the scheduler, a scheduling API client
 * over it and the startup routine, so all three share one scheduler and one settings object.
 */
using System;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Logger = Agents.Valvatix.Module.Logging.Logger;

namespace Agents.Valvatix.Module.Core
{
    public class AgentDaemon : IAgentDaemon, IDisposable
    {
        private readonly ICommandScheduler scheduler;
        private readonly AgentSettings settings;
        private readonly IAgentTimer timer;
        private readonly Func<DateTime> getDateFunc;
        private readonly ValvaTixSchedulingApiClient schedulingApiClientClient;
        private readonly Logging.DaemonLogger logger;
        private bool isStarted;
        /// <summary>
        /// The next poll is due after this time. It starts at construction time, so the first tick
        /// with a later clock value polls.
        /// </summary>
        private DateTime nextChequeTime;
        private readonly StartupRoutine startupRoutine;

        public CheckInterval CheckInterval { get; }

        public AgentDaemon(
            IAgentTimer timer,
            IValvaTixApi apiClient,
            AgentSettings settings,
            CommandHandlerLibrary handlerLibrary,
            Func<DateTime> getDateFunc = null)
        {
            this.settings = settings;
            this.getDateFunc = getDateFunc ?? (() => DateTime.Now);
            this.timer = timer;
            nextChequeTime = this.getDateFunc();
            CheckInterval = new CheckInterval(settings.BaseNewCommandsCheckInterval);
            logger = new Logging.DaemonLogger(Logger.Current);
            // Gets the raw getDateFunc argument, so a null makes the scheduler use its own
            // DateTime.Now default.
            scheduler = new CommandScheduler(apiClient, handlerLibrary, settings, getDateFunc);
            schedulingApiClientClient = new ValvaTixSchedulingApiClient(apiClient, scheduler);
            startupRoutine = new StartupRoutine(new AgentContext(handlerLibrary, settings, scheduler, schedulingApiClientClient));
        }

        /// <summary>
        /// A second call only logs and ignores its actions.
        /// </summary>
        public void Start(params IDaemonStartAction[] actions)
        {
            if (isStarted)
            {
                logger.LogDaemonIsAlreadyStarted();
                return;
            }

            isStarted = true;
            startupRoutine.AddActions(actions);
            timer.Start(settings.DaemonRunInterval, Tick);

            logger.LogStarted(settings);
        }

        private void Tick(object sender, EventArgs eventArgs)
        {
            try
            {
                DateTime now = getDateFunc();
                if (nextChequeTime < now)
                {
                    // Advanced before startup runs, so failing start actions are retried only one
                    // interval later; e.g. a 30 s interval and a tick at 10:00:05 set the next
                    // check to 10:00:35.
                    nextChequeTime = now + CheckInterval.Interval;
                    if (!startupRoutine.IsDone)
                    {
                        startupRoutine.Perform();

                        if (startupRoutine.IsDone)
                        {
                            logger.LogStartActionsPerformed();
                        }
                        else
                        {
                            // Unfinished startup also skips command execution and interval
                            // correction for this tick.
                            return;
                        }
                    }

                    logger.TryToGetNewCommands();
                    RequestNewCommands();
                }

                // Runs on every tick, so scheduled and repeated commands fire at DaemonRunInterval
                // granularity, not at the check interval.
                scheduler.ExecuteNext(settings.MaxExecutionCommandCount);

                CorrectCheckInterval();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unhandled tick exception");
            }
        }
        

        private void RequestNewCommands()
        {
            schedulingApiClientClient.Check();
        }

        private void CorrectCheckInterval()
        {
            DateTime now = getDateFunc();
            if (CheckInterval.ValidUntil != null && CheckInterval.ValidUntil <= now)
            {
                logger.LogResetCheckInterval(CheckInterval);
                CheckInterval.ResetToDefaults();
            }
        }

        /// <summary>
        /// Disposes only the timer; queued commands stay in the scheduler.
        /// </summary>
        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
