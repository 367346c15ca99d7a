using System;
using System.IO;
using System.IO.Compression;
using Agents.Pos.Core.Jobs;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace VelmerixAgent.Tests.Core
{
    public class CompressLogJobTests
    {
        [Fact]
        public void CompressLogJob_GzipsLogFilesOlderThanADayInTheFileTargetsDirectory()
        {
            var dir = Path.Combine(Path.GetTempPath(), "logs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var old = Path.Combine(dir, "2020-01-01.log");
            File.WriteAllText(old, "old line");
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-2));
            var current = Path.Combine(dir, "today.log");
            File.WriteAllText(current, "current line");

            var previous = LogManager.Configuration;
            var config = new LoggingConfiguration();
            config.AddTarget(new FileTarget("file") { FileName = Path.Combine(dir, "${shortdate}.log") });
            LogManager.Configuration = config;
            try
            {
                var result = new CompressLogJob().Do();

                Assert.Equal("1 log files were zipped", result.Message);
                Assert.False(File.Exists(old));
                Assert.True(File.Exists(current));
                using (var gz = new GZipStream(File.OpenRead(old + ".gz"), CompressionMode.Decompress))
                using (var reader = new StreamReader(gz))
                    Assert.Equal("old line", reader.ReadToEnd());
                Assert.True(new CompressLogJob().Do().IsEmpty);
            }
            finally
            {
                LogManager.Configuration = previous;
                Directory.Delete(dir, true);
            }
        }
    }
}
