/*
 * Immutable outcome a job reports, a message plus a severity level, with factory helpers for the
 * common levels; the scheduler uses IsEmpty to decide whether anything is logged.
 */
namespace Agents.TinyWorker
{
    public class JobResult
    {
        public JobResult(string message, JobMessageLevel level)
        {
            Message = message;
            Level = level;
        }

        public static JobResult Nothing
        {
            // A fresh instance on every call, with an empty message, so it always counts as empty.
            get { return new JobResult(string.Empty, JobMessageLevel.Nothing); }
        }

        public static JobResult Info(string message)
        {
            return new JobResult(message, JobMessageLevel.Info);
        }

        public static JobResult Error(string message)
        {
            return new JobResult(message, JobMessageLevel.Error);
        }

        public string Message { get; private set; }
        public JobMessageLevel Level { get; private set; }

        public bool IsEmpty
        {
            // Whitespace-only messages also count as empty and are not logged.
            get { return string.IsNullOrWhiteSpace(Message); }
        }
    }
    public enum JobMessageLevel
    {
        /// <summary>
        /// First member, so it is also the default value of this enum.
        /// </summary>
        Unknown, 
        Nothing,
        Info,
        Warn,
        Error,
    }
}
