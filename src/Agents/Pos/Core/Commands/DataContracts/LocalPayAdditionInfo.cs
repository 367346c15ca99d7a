/*
 * Mutable payload holding the user id that goes with a local payment command.
 */
using System;

namespace Agents.Pos.Core.Commands.DataContracts
{
    public sealed class LocalPayAdditionInfo
    {
        public Guid UserId { get; set; }
    }
}
