using System;
using Agents.Valvatix.Module.Dto;

namespace Agents.Valvatix.Module.Interfaces
{
    public interface ICommandScheduler
    {
        void Plan(Command[] commands);

        /// <summary>
        /// maxExecutionCount caps how much one call runs; the result is an int.
        /// </summary>
        int ExecuteNext(int maxExecutionCount);

        bool TryCancel(Guid id);

        void CancelAll();
    }
}
