using System;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.Logging
{
    public class DaemonLogger
    {
        private readonly ILogger logger;

        public DaemonLogger(ILogger logger)
        {
            this.logger = logger;
        }

        public void LogDaemonIsAlreadyStarted()
        {
            logger.Info($"Attempt start already running AgentDaemon");
        }

        public void LogStarted(AgentSettings settings)
        {
            logger.Info($"{nameof(AgentDaemon)} was started with {nameof(settings.BaseNewCommandsCheckInterval)}: {settings.BaseNewCommandsCheckInterval}", true);
        }

        public void TimerElaspedStarted()
        {
        }

        public void TryToGetNewCommands()
        {
        }

        public void CommandsExecutionStarted()
        {
        }

        public void TimerElaspedFinished()
        {
        }

        public void LogCommandsReceivedCount(int count)
        {
        }

        public void LogError(Exception e, string message)
        {
            logger.Error(message, e);
        }

        public void LogResetCheckInterval(CheckInterval interval)
        {
            logger.Info($"Reset to defaults {nameof(CheckInterval)}, {nameof(interval.ValidUntil)}: {interval.ValidUntil}");
        }

        public void LogStartActionsPerformed()
        {
            logger.Info("All start actions done");
        }
    }
}
