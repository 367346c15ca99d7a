/*
 * Runs the small guest sync as a worker job once an organization with an external id is present,
 * and reports the visitor's message prefixed with S-Sync.
 */
using System.Text;
using Agents.Pos.Core.DalInterfaces;
using Agents.TinyWorker;

namespace Agents.Pos.Offliner.Jobs
{
	public class SmallGuestSyncronizationJob : IJob
	{
		private readonly Syncronizator syncronizator;
		private readonly IOrganizationRepository organizationRepository;

		public SmallGuestSyncronizationJob(Syncronizator syncronizator, IOrganizationRepository organizationRepository)
		{
			this.syncronizator = syncronizator;
			this.organizationRepository = organizationRepository;
		}

		public JobResult Do()
		{
			var org = organizationRepository.GetOrNull();

			if(org?.ExternalId == null)
				return JobResult.Nothing;

			var builder = new StringBuilder("S-Sync");

			var result = syncronizator.SyncronizeSmall();

			var visitor = new SyncronizationResultMessageBuilder();
			result.Accept(visitor);

			// Only the level is taken from the visitor's JobResult; the text is rebuilt, e.g.
			// "S-Sync OfflineDeniedResult".
			return new JobResult(builder.Append(" " + visitor.LogMessage).ToString(), visitor.JobResult.Level);
		}
	}
}
