using System;

namespace Agents.Valvatix.Module.Interfaces
{
    public interface ILogger
    {
        void Trace(string message);
        void Debug(string message);
        /// <summary>
        /// important defaults to false. Trace and Debug have no important flag.
        /// </summary>
        void Info(string message, bool important = false);
        void Warn(string message, bool important = false);
        void Warn(string message, Exception exception, bool important = false);

        void Error(string message, bool important = false);
        void Error(Exception exception, bool important = false);
        void Error(string message, Exception exception, bool important = false);
    }
}
