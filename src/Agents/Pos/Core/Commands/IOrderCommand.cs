/*
 * Common contract for order commands: each command names the order it applies to.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public interface IOrderCommand
    {
        Guid OrderId { get; }
    }
}
