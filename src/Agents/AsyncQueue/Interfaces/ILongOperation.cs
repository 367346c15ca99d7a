/*
 * Lets an operation report how long it still needs before it is done.
 */
using System;

namespace Agents.AsyncQueue.Interfaces {
    public interface ILongOperation {
        TimeSpan ExpectedToDone();
    }
}
