/*
 * Bundles the handler library, settings, scheduler and scheduling API client into one object that
 * start actions and command handlers receive, giving them get-only access to the shared services.
 */
using Agents.Valvatix.Module.Api;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.Core
{
    public sealed class AgentContext
    {
        public CommandHandlerLibrary HandlerLibrary { get; }

        public AgentSettings Settings { get; }

        public ICommandScheduler Scheduler { get; }

        public IValvaTixSchedulingApiClient Api { get; }

        /// <summary>
        /// Arguments are stored as given, without null checks.
        /// </summary>
        public AgentContext(
            CommandHandlerLibrary handlerLibrary,
            AgentSettings settings,
            ICommandScheduler scheduler,
            IValvaTixSchedulingApiClient api)
        {
            HandlerLibrary = handlerLibrary;
            Settings = settings;
            Scheduler = scheduler;
            Api = api;
        }
    }
}
