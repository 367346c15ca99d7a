/*
 * Runs one job on its own timer and logs each outcome through NLog. The timer fires once per
 * interval without auto-reset and is re-enabled only after a run finishes, so runs of the same job
 * never overlap and each wait starts when the previous run ends. Start can first run the job once,
 * synchronously on the caller's thread, before arming the timer. Exceptions from the job are
 * caught, timed and logged as errors, with the text produced by the optional translator.
 */
using System;
using System.Diagnostics;
using System.Timers;
using NLog;
using LogLevel = NLog.LogLevel;
using Timer = System.Timers.Timer;

namespace Agents.TinyWorker
{
    class JobScheduler : IDisposable
    {
        readonly Func<Exception, string> errorTranslater;
        readonly IJob job;
        readonly bool handleAtStart;
        Timer timer;
        private ILogger Logger
        {
            get { return LogManager.GetCurrentClassLogger(); }
        }
        public JobScheduler(JobSettings settings, Func<Exception, string> errorTranslater = null)
        {
            // Without a translator, the exception's own message is logged.
            this.errorTranslater = errorTranslater ?? (e => e.Message);
            job = settings.Job;
            handleAtStart = settings.HandleAtStart;
            // AutoReset is off: the timer fires once, and DoAndLogJob re-arms it after each run.
            timer = new Timer(settings.Interval.TotalMilliseconds) { AutoReset = false };
            timer.Elapsed += (s, e) => Elapsed();
        }

        void Elapsed()
        {
            DoAndLogJob(false);
        }

        void DoAndLogJob(bool startUpExecution)
        {
            var watch = Stopwatch.StartNew();
            try
            {
                var phase = startUpExecution ? "startup" : "regular";
                LogManager.GetCurrentClassLogger().Info(string.Format("Handling {0} job {1}", phase, job));
                var jobResult = job.Do();
                watch.Stop();
                if (!jobResult.IsEmpty)
                {
                    // Example: a job of type Cleanup returning Info("done") after 12 ms is logged
                    // at Info level as "[Cleanup] done [12 ms]".
                    Logger.Log(ToLogLevel(jobResult.Level), string.Format("[{0}] {1} [{2} ms]", job.GetType().Name, jobResult.Message, watch.ElapsedMilliseconds));
                }
            }
            catch (Exception ee)
            {
                watch.Stop();
                Logger.Error(ee, string.Format("[{0}] E: {1}+ [{2} ms]", job.GetType().Name, errorTranslater(ee), watch.ElapsedMilliseconds));
            }
            finally
            {
                // Re-arms after success and failure alike, so one failing run does not stop later
                // runs.
                timer.Enabled = true;
            }
        }
        public void Start()
        {
            if (handleAtStart)
            {
                DoAndLogJob(true);
            }
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        static LogLevel ToLogLevel(JobMessageLevel level)
        {
            switch (level)
            {
                case JobMessageLevel.Unknown:
                    return LogLevel.Off;
                case JobMessageLevel.Nothing:
                    return LogLevel.Off;
                case JobMessageLevel.Info:
                    return LogLevel.Info;
                case JobMessageLevel.Warn:
                    return LogLevel.Warn;
                case JobMessageLevel.Error:
                    return LogLevel.Error;
                default:
                    // ToLogLevel is called inside the try in DoAndLogJob, so this exception is
                    // caught there and logged as a job error.
                    throw new ArgumentOutOfRangeException("level", level, null);
            }
        }
    }
}
