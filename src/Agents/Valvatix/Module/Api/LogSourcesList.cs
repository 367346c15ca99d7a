using System;
using Agents.Valvatix.Module.CommandHandlers;

namespace Agents.Valvatix.Module.Api
{
    public class LogSourcesList
    {
        /// <summary>
        /// When null, CommandId is left out of the posted JSON.
        /// </summary>
        public Guid? CommandId { get;set;}
        public LogSourceInfo[] Sources { get; set; }
    }
}
