using System;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.Logging
{
    public class Logger : ILogger
    {
        private readonly bool verbose;

        /// <summary>
        /// The default factory builds a new non-verbose Logger on every read of Current.
        /// </summary>
        private static Func<ILogger> logFactory = () => new Logger();

        /// <summary>
        /// Affects every later read of Current; loggers already obtained keep their old behaviour.
        /// </summary>
        public static void SetLogger(Func<ILogger> logger)
        {
            logFactory = logger;
        }

        /// <summary>
        /// Runs the factory on every access, so callers may get a new instance each time.
        /// </summary>
        public static ILogger Current => logFactory();

        /// <summary>
        /// A non-verbose logger drops Trace and Debug, and drops other levels unless the call is
        /// flagged important.
        /// </summary>
        protected Logger(bool verbose = false)
        {
            this.verbose = verbose;
        }

        /// <summary>
        /// Writes unconditionally; the level methods apply the verbose and important filter.
        /// </summary>
        public void Log(LogLevel logLevel, string message, Exception exception = null)
        {
            // Local time, with the level padded to 10 characters so messages line up.
            Console.WriteLine($"{DateTime.Now} {logLevel.ToString().PadRight(10, ' ')} {message}");
            if (exception != null)
            {
                Console.WriteLine($"Exception: {exception}");
            }
        }

        public void Trace(string message)
        {
            if (verbose)
            {
                Log(LogLevel.Trace, message);
            }
        }

        public void Debug(string message)
        {
            if (verbose)
            {
                Log(LogLevel.Debug, message);
            }
        }

        public void Info(string message, bool important = false)
        {
            if (verbose || important) 
            {
                Log(LogLevel.Info, message);
            }
        }

        public void Warn(string message, bool important = false)
        {
            if (verbose || important)
            {
                Log(LogLevel.Warn, message);
            }
        }

        public void Warn(string message, Exception exception, bool important = false)
        {
            if (verbose || important)
            {
                Log(LogLevel.Warn, message, exception);
            }
        }

        public void Error(string message, bool important = false)
        {
            if (verbose || important)
            {
                Log(LogLevel.Error, message);
            }
        }

        public void Error(Exception exception, bool important = false)
        {
            if (verbose || important)
            {
                Log(LogLevel.Error, string.Empty, exception);
            }
        }

        public void Error(string message, Exception exception, bool important = false)
        {
            if (verbose || important)
            {
                if (!string.IsNullOrWhiteSpace(message))
                {
                    // The exception is passed on too, so its text is written twice: inline and on
                    // its own line.
                    Log(LogLevel.Error, $"{message}. Exception: {exception}", exception);
                }
                else
                {
                    Log(LogLevel.Error, $"Exception: {exception}", exception);
                }
            }
        }
    }
}
