using Agents.Valvatix.Module.Interfaces;
using NLog;
using System;
using ILogger = Agents.Valvatix.Module.Interfaces.ILogger;

namespace Agents.Valvatix.Module
{
    public class NLogger : ILogger
    {
        private readonly bool verbose;
        private readonly string logPrefix;
        private readonly Logger logger;

        public static NLogger Default => new NLogger(false);

        public NLogger(bool verbose, string logPrefix = "Valvatix")
        {
            this.verbose = verbose;
            this.logPrefix = logPrefix;
            logger = LogManager.GetLogger("main");
        }

        private string Wrap(string message) => $"{logPrefix}: {message}";

        public void Trace(string message)
        {
            if (verbose)
            {
                logger.Trace(Wrap(message));
            }
        }

        public void Debug(string message)
        {
            if (verbose)
            {
                logger.Debug(Wrap(message));
            }
        }

        public void Info(string message, bool important = false)
        {
            if (verbose || important)
            {
                logger.Info(Wrap(message));
            }
        }

        public void Warn(string message, bool important = false)
        {
            if (verbose || important)
            {
                logger.Warn(Wrap(message));
            }
        }

        public void Warn(string message, Exception exception, bool important = false)
        {
            if (verbose || important)
            {
                if (exception != null)
                {
                    logger.Warn(exception, Wrap(message));
                }
                else
                {
                    logger.Warn(Wrap(message));
                }
            }
        }

        public void Error(string message, bool important = false)
        {
            if (verbose || important)
            {
                logger.Error(Wrap(message));
            }
        }

        public void Error(Exception exception, bool important = false)
        {
            if (verbose || important)
            {
                logger.Error(exception, Wrap("exception"));
            }
        }

        public void Error(string message, Exception exception, bool important = false)
        {
            if (verbose || important)
            {
                if (exception != null)
                {
                    logger.Error(exception, Wrap(message));
                }
                else
                {
                    logger.Error(Wrap(message));
                }
            }
        }
    }
}
