using System;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Dto;

namespace Agents.Valvatix.Module.Interfaces
{
    public interface IAgentDaemon : IDisposable
    {
        CheckInterval CheckInterval { get; }
        /// <summary>
        /// params accepts any number of start actions, including none.
        /// </summary>
        void Start(params IDaemonStartAction[] actions);
    }
}
