namespace VelmerixAgent.Tests.Valvatix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Agents.Valvatix.Module.Api;
    using Agents.Valvatix.Module.CommandHandlers;
    using Agents.Valvatix.Module.Core;
    using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
    using Agents.Valvatix.Module.Dto;
    using Agents.Valvatix.Module.Helpers;
    using Agents.Valvatix.Module.Interfaces;
    using Xunit;

    /// <summary>The rules the Valvatix commands rest on: log filter, chunk comparison, command order and repeats.</summary>
    [Collection("Valvatix")]
    public class ValvatixRulesTests
    {
        [Theory]
        [InlineData("", true)]
        [InlineData("{\"From\":\"2024-01-02T00:00:00\"}", false)]
        [InlineData("{\"To\":\"2023-12-31T00:00:00\"}", false)]
        [InlineData("{\"MaxFileSize\":99}", false)]
        [InlineData("{\"MaxFileSize\":0}", true)]
        [InlineData("{\"SourcesFilter\":[\"LOGS\"]}", true)]
        [InlineData("{\"SourcesFilter\":[\"other\",\"\"]}", false)]
        [InlineData("{\"SourcesFilter\":[\" \"]}", true)]
        [InlineData("{\"LogNameFilter\":\"agent\"}", false)]
        [InlineData("{\"LogNameFilter\":\"AGENT\\\\..*\"}", true)]
        public void LogFilterKeepsFilesByDateSizeSourceAndWholeName(string filter, bool kept)
        {
            var file = new StoredFile { Name = "agent.log", SizeInBytes = 100, Edited = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc) };
            Assert.Equal(kept, LogFilter.Deserialize(filter).Filter("logs", file));
        }

        [Fact]
        public void ChunkComparisonReturnsOnlyTheChangedChunksEndExclusive()
        {
            var bytes = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            var info = new CompleteFileInformation
            {
                PortionHash = FileHashCalculator.GetStringHash(bytes),
                FileChunks = Enumerable.Range(0, 3).Select(i => new FileChunks
                {
                    FilePortionStart = i * 100,
                    FilePortionEnd = i * 100 + 100,
                    PortionHash = FileHashCalculator.GetStringHash(bytes.Skip(i * 100).Take(100).ToArray()),
                }).ToList(),
            };
            var calculator = new FileHashCalculator();
            Assert.Null(calculator.CalculateHash(info, bytes));

            bytes[100] ^= 0xFF;
            Assert.Equal(new[] { 100 }, calculator.CalculateHash(info, bytes).Select(c => c.FilePortionStart));
        }

        [Fact]
        public void QueueGivesImmediateCommandsFirstThenDueOnesByTime()
        {
            var now = new DateTime(2024, 1, 1, 12, 0, 0);
            var queue = new CommandQueue();
            foreach (var (name, at) in new[] { ("late", now.AddMinutes(1)), ("due", now.AddMinutes(-1)), ("first", (DateTime?)null), ("older", now.AddMinutes(-2)), ("second", null) })
            {
                var command = new Command { Id = Guid.NewGuid(), Name = name };
                queue.Enqueue(at == null ? PendingCommand.CreateForFirstExecution(command) : PendingCommand.CreateForFirstExecution(command, at.Value));
            }

            var order = new List<string>();
            for (var next = queue.DequeueOrNull(now); next != null; next = queue.DequeueOrNull(now))
            {
                order.Add(next.Command.Name);
            }

            Assert.Equal(new[] { "first", "second", "older", "due" }, order);
            Assert.Equal("late", queue.DequeueOrNull(now.AddMinutes(2)).Command.Name);
        }

        [Fact]
        public void RepeatedCommandRunsAgainWithItsStateUntilDone()
        {
            var api = new RecordingApi();
            var settings = new AgentSettings(DateTime.Now, new IFilesSource[0], null, TimeSpan.FromSeconds(1), null, 10, TimeSpan.FromSeconds(1), "1", "test", null);
            var scheduler = new CommandScheduler(api, new CommandHandlerLibrary(CommandHandlerFactory.CreateFor<TwiceRepeatedHandler>("Repeat")), settings);
            TwiceRepeatedHandler.States.Clear();

            scheduler.Plan(new[] { new Command { Id = Guid.NewGuid(), Name = "Repeat" } });
            scheduler.ExecuteNext(10);

            Assert.Equal(new[] { "-", "1", "2" }, TwiceRepeatedHandler.States);
            Assert.Equal(new[] { "Scheduled", "Running", "Running", "Running", "Finished" }, api.States);
        }

        private sealed class StoredFile : IStoredFile
        {
            public DateTime Edited { get; set; }

            public int SizeInBytes { get; set; }

            public string Name { get; set; }

            public Stream Open() => Stream.Null;
        }

        public sealed class TwiceRepeatedHandler : ICommandHandler
        {
            public static readonly List<string> States = new List<string>();

            public CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = null)
            {
                States.Add(state ?? "-");
                var next = state == null ? 1 : int.Parse(state) + 1;
                return next <= 2 ? CommandExecutionResult.CreateRepeat(next.ToString(), TimeSpan.Zero) : CommandExecutionResult.CreateDone();
            }
        }

        private sealed class RecordingApi : IValvaTixApi
        {
            public List<string> States { get; } = new List<string>();

            public Command[] SendCommandStatuses(params CommandStatus[] statuses)
            {
                States.AddRange(statuses.Select(s => s.State.ToString()));
                return new Command[0];
            }

            public Command[] Check() => throw new NotSupportedException();
            public Command[] SendClientInfo(AgentInfo info) => throw new NotSupportedException();
            public Command[] SetLogList(LogListCommandResults logListCommandResults) => throw new NotSupportedException();
            public Command[] SetSourceList(LogSourcesList sourceList) => throw new NotSupportedException();
            public Command[] UploadPart(UploadPartArgs args) => throw new NotSupportedException();
            public Command[] GetAllListOfAllFileChunks(List<CompleteFileInformation> completeFileInformation) => throw new NotSupportedException();
            public IncomingFileEntity DownloadFilePortion(UploadFileArguments uploadFileArguments) => throw new NotSupportedException();
            public Command[] InstallFileOperation(string message) => throw new NotSupportedException();
        }
    }
}
