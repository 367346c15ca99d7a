/*
 * Balance and revision for one guest in the small sync stream.
 */
using System;

namespace Agents.Pos.Offliner
{
	public class SmallGuestData
	{
		public Guid LoginEntryId { get; set; }

		public decimal Balance { get; set; }

		public long Revision { get; set; }
	}
}
