/*
 * Pairs a revision number with a sequence of items; with no JsonProperty attributes, JSON names
 * are the property names.
 */
using System.Collections.Generic;

namespace Agents.Pos.Offliner.DataContracts
{
    public class RevisionDataPortionContract<TDataType>
    {
        public long Revision { get; set; }
        public IEnumerable<TDataType> Data { get; set; }
    }
}
