/*
 * Visits a sync result and records a log message, which starts with the result's runtime type
 * name, plus a matching JobResult; only a successful sync yields an Info level, and every other
 * outcome yields an Error.
 */
using Agents.Pos.ApiClientBase;
using Agents.TinyWorker;

namespace Agents.Pos.Offliner.Jobs
{
	public class SyncronizationResultMessageBuilder : SyncronizationResult.ISyncronizationResultVisitor
	{
		/// <summary>
		/// Both properties stay null until Accept has dispatched to one of the Visit methods.
		/// </summary>
		public string LogMessage { get; private set; }
		public JobResult JobResult { get; private set; }

		public void Visit(SyncronizationResult.ExceptionalResult result)
		{
			LogMessage = result.GetType().Name + " " + ExceptionHelper.GetConnectionErrorString(result.Exception);
			JobResult = JobResult.Error(LogMessage);
		}

		public void Visit(SyncronizationResult.SuccesfullyResult result)
		{
			LogMessage = result.GetType().Name + " Epoch: " + result.Epoch;
			JobResult = JobResult.Info(LogMessage);
		}

		public void Visit(SyncronizationResult.EpochMismatchResult result)
		{
			LogMessage = $"{result.GetType().Name} LocalEpoch: {result.LocalEpoch} ServerEpoch: {result.ServerEpoch}";
			JobResult = JobResult.Error(LogMessage);
		}

		public void Visit(SyncronizationResult.RevisionMismatchResult result)
		{
			// Same text shape as the epoch mismatch case, so the type name is the only thing
			// telling the two apart.
			LogMessage = $"{result.GetType().Name} LocalEpoch: {result.LocalEpoch} ServerEpoch: {result.ServerEpoch}";
			JobResult = JobResult.Error(LogMessage);
		}

		public void Visit(SyncronizationResult.OfflineDeniedResult result)
		{
			LogMessage = result.GetType().Name;
			JobResult = JobResult.Error(LogMessage);
		}
	}
}
