/*
 * Finds the directory of every NLog file target in the current logging configuration, has
 * FileHelper gzip the files there using a one-day time-to-live and delete the sources, and adds up
 * how many archives were made. It returns an empty result when nothing was compressed, and
 * otherwise an info message with the count.
 */
using System;
using System.IO;
using System.Linq;
using Agents.Pos.Common;
using Agents.TinyWorker;
using NLog;
using NLog.Targets;

namespace Agents.Pos.Core.Jobs
{
	public class CompressLogJob : IJob
	{
		private readonly TimeSpan timeToLive = TimeSpan.FromDays(1);

		public JobResult Do()
		{
		    // Each file name layout is rendered against a blank LogEventInfo to get a concrete
		    // path. Distinct makes sure a folder shared by several targets is processed only once.
		    var logDirPaths = LogManager.Configuration.AllTargets
		        .OfType<FileTarget>()
		        .Select(fileTarget => Path.GetDirectoryName(fileTarget.FileName.Render(new LogEventInfo())))
		        .Distinct();

		    var count = 0;

            foreach (var logDirPath in logDirPaths)
            {
                var gzippedFilesPaths = FileHelper.GzipFilesAndDeleteSources(logDirPath, this.timeToLive);
                
                count += gzippedFilesPaths.Count();
            }

			if (count == 0)
				return JobResult.Nothing;

			return JobResult.Info(string.Format("{0} log files were zipped", count));
		}
	}
}
