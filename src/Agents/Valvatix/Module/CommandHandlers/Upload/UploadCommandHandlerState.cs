using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Newtonsoft.Json;

namespace Agents.Valvatix.Module.CommandHandlers.Upload
{
    public class UploadCommandHandlerState
    {
        public static UploadCommandHandlerState CreateStartupStateFor(IEnumerable<LogPath> allPaths)
        {
            return Create(0, allPaths.First(), allPaths.Skip(1).ToArray());
        }

        public static UploadCommandHandlerState Create(int partsSent, LogPath inProgress, LogPath[] remained)
        {
            return new UploadCommandHandlerState {InProcess = inProgress, PartsSent = partsSent, Remained = remained};
        }

        public static UploadCommandHandlerState Deserialize(string value) => JsonConvert.DeserializeObject<UploadCommandHandlerState>(value);

        public int FailureAttempt { get; set; }

        public bool IsFileBegin => PartsSent == 0;

        public string TemporaryFileName { get; set; }

        public int PartsSent { get; set; }

        public LogPath InProcess { get; set; }

        public LogPath[] Remained { get; set; }

        public string Serialize() => JsonConvert.SerializeObject(this);

        public RepeatCommandExecutionResults CreateSendNextFileResult(TimeSpan after)
        {
            if (!Remained.Any())
            {
                throw new InvalidOperationException();
            }

            return CommandExecutionResult.CreateRepeat(new UploadCommandHandlerState
            {
                InProcess = Remained.First(),
                PartsSent = 0,
                Remained = Remained.Skip(1).ToArray(),
                TemporaryFileName = TemporaryFileName
            }.Serialize(), after);
        }

        public RepeatCommandExecutionResults CreateRetryBecauseOfFailure(TimeSpan after)
        {
            return CommandExecutionResult.CreateRepeat(
                new UploadCommandHandlerState
                {
                    InProcess = InProcess,
                    PartsSent = PartsSent,
                    Remained = Remained,
                    TemporaryFileName = TemporaryFileName,
                    FailureAttempt = FailureAttempt + 1
                }.Serialize(), after);
        }

        public RepeatCommandExecutionResults CreateContinueSendThisFileResult(TimeSpan after)
        {
            return CommandExecutionResult.CreateRepeat(new UploadCommandHandlerState
                {
                    InProcess = InProcess,
                    PartsSent = PartsSent + 1,
                    Remained = Remained,
                    TemporaryFileName = TemporaryFileName
                }.Serialize(), after);
        }
    }
}
