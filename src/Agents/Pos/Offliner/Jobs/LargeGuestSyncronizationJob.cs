/*
 * Runs the large guest sync as a worker job when an organization with an external id exists, and
 * turns the sync outcome into a log message and level through the result visitor.
 */
using Agents.Pos.Core.DalInterfaces;
using Agents.TinyWorker;

namespace Agents.Pos.Offliner.Jobs
{
	public class LargeGuestSyncronizationJob : IJob
	{
		private readonly Syncronizator syncronizator;
		private readonly IOrganizationRepository organizationRepository;

		public LargeGuestSyncronizationJob(Syncronizator syncronizator, IOrganizationRepository organizationRepository)
		{
			this.syncronizator = syncronizator;
			this.organizationRepository = organizationRepository;
		}

		public JobResult Do()
		{
			var org = organizationRepository.GetOrNull();

			// Covers both a missing organization and one without an external id.
			if(org?.ExternalId == null)
				return JobResult.Nothing;

			var result = syncronizator.SyncronizeLarge();

			var visitor = new SyncronizationResultMessageBuilder();
			result.Accept(visitor);

			return new JobResult(visitor.LogMessage, visitor.JobResult.Level);
		}
	}
}
