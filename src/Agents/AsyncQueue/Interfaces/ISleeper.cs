/*
 * Abstracts a blocking pause so callers can substitute how delays are spent.
 */
using System;

namespace Agents.AsyncQueue.Interfaces {
    public interface ISleeper {
        void Sleep(TimeSpan delay);
    }
}
