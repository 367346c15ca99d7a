/*
 * Immutable pairing of a promocode with the UTC time its reservation expires; being a struct, its
 * default holds an empty promocode.
 */
using System;

namespace Agents.Pos.Core.ValueObjects
{
    public struct ReservedPromocode
    {
        public ReservedPromocode(Promocode promocode, DateTime whenExpireUtc)
        {
            Promocode = promocode;
            WhenExpireUtc = whenExpireUtc;
        }

        public Promocode Promocode { get; }
        public DateTime WhenExpireUtc { get; }
    }
}
