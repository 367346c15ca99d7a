using System;
using Agents.Valvatix.Module.Interfaces;
using EventHandler = System.EventHandler;
using Timer = System.Timers.Timer;

namespace Agents.Valvatix.Module.Core
{
    public sealed class AgentTimer : IAgentTimer
    {
        private Timer timer;
        private EventHandler elapsed;

        public void Start(TimeSpan interval, EventHandler elapsed)
        {
            this.elapsed = elapsed;
            timer = new Timer(interval.TotalMilliseconds) {AutoReset = false};
            timer.Elapsed += TimerOnElapsed;
            timer.Start();
        }
        private void TimerOnElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            elapsed?.Invoke(this, new EventArgs());
            timer.Enabled = true;
        }

        public void Dispose()
        {
            timer.Enabled = false;
            timer.Dispose();
        }
    }
}
