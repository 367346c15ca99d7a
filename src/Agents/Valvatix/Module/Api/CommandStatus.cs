using System;

namespace Agents.Valvatix.Module.Api
{
    public class CommandStatus
    {
        /// <summary>
        /// AdditionalInfo may be null. It is then omitted from the posted JSON.
        /// </summary>
        public CommandStatus(Guid commandId, CommandState state, string additionalInfo)
        {
            CommandId = commandId;
            State = state;
            AdditionalInfo = additionalInfo;
        }

        public Guid CommandId{ get; set; }
        public CommandState State{ get; set; }
        public string AdditionalInfo{ get; set; }

    }
}
