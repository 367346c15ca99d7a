/*
 * Identifies an agent by two strings whose equality and hash ignore case, so two AgentIds that
 * differ only in letter case are equal and hash alike.
 */
using System;

namespace Agents.Valvatix.Module.Dto
{
    public class AgentId
    {
        public AgentId(string id, string sublId)
        {
            Id = id;
            SublId = sublId;
        }

        public string Id { get; }

        public string SublId { get; }

        public string IdString => Id + ":" + SublId;

        /// <summary>
        /// This public override compares with the current culture; the protected overload uses the
        /// invariant culture and is reachable only from this class or its subclasses.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is AgentId id
                   && string.Compare(id.Id, Id, StringComparison.CurrentCultureIgnoreCase) == 0
                   && string.Compare(id.SublId, SublId, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        protected bool Equals(AgentId other)
        {
            return string.Equals(Id, other.Id, StringComparison.InvariantCultureIgnoreCase)
                   && string.Equals(SublId, other.SublId, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Null parts hash as 0. Because * binds tighter than ^, the result is (Id hash × 397)
            // XOR SublId hash, computed on the lowercased strings.
            return (Id?.ToLower().GetHashCode() ?? 0) * 397 ^ (SublId?.ToLower().GetHashCode() ?? 0);
        }
    }
}
