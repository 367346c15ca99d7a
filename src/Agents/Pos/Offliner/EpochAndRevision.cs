/*
 * Pairs one revision counter with an epoch number, both as long, for a single sync request.
 */
namespace Agents.Pos.Offliner
{
	public class EpochAndRevision
	{
		public EpochAndRevision(long revision, long epoch)
		{
			Revision = revision;
			Epoch = epoch;
		}

		public long Revision { get; }

		public long Epoch { get; }

		public override string ToString()
		{
			return $"[E:{Epoch}] [R:{Revision}]";
		}
	}
}
