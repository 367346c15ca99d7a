/*
 * Pauses by blocking the calling thread for the given delay.
 */
using System;
using System.Threading;
using Agents.AsyncQueue.Interfaces;

namespace Agents.AsyncQueue {
    public class ThreadSleeper : ISleeper {
        public void Sleep(TimeSpan delay) { Thread.Sleep(delay); }
    }

}
