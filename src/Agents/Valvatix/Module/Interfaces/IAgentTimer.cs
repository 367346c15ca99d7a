using System;

namespace Agents.Valvatix.Module.Interfaces
{
    public interface IAgentTimer : IDisposable
    {
        /// <summary>
        /// The interval and the handler are both supplied when the timer starts.
        /// </summary>
        void Start(TimeSpan interval, EventHandler elapsed);
    }
}
