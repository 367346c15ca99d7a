/*
 * Full guest record for the large sync stream; Syncronizator converts each received contract into
 * one of these and hands the batch to the revisionable repository.
 */
using System;
using Agents.DomainSpecificTypes;

namespace Agents.Pos.Offliner
{
	public class LargeGuestData
	{
		public Guid LoginEntryId { get; set; }

		public bool IsRemoved { get; set; }

		public string Name { get; set; }

		public Gender Gender { get; set; }

		public string CardNumber { get; set; }

		public string CardTrack { get; set; }

		public string PhoneHash { get; set; }

		public long Revision { get; set; }

		public bool HasPhoto { get; set; }

		public DateTime? Birthday { get; set; }
	}
}
