/*
 * Pulls guest changes from the offline sync API for either the small or the large data set and
 * applies them locally. Both entry points read the stored Epoch, pair its number with the matching
 * revision counter and run the shared Syncronize, which maps the server's answer to a
 * SyncronizationResult. An epoch mismatch removes local guests not bound to an order and adopts
 * the server's epoch number.
 */
using System;
using System.Linq;
using Agents.Pos.Offliner.DataContracts;

namespace Agents.Pos.Offliner
{
	public class Syncronizator
	{
		private readonly IOfflineSyncApi syncApi;
		private readonly IRevisonableGuestRepository revisonableGuestRepository;
		private readonly IEpochRepository epochRepository;

		public Syncronizator(IOfflineSyncApi syncApi, IRevisonableGuestRepository revisonableGuestRepository, IEpochRepository epochRepository)
		{
			this.syncApi = syncApi;
			this.revisonableGuestRepository = revisonableGuestRepository;
			this.epochRepository = epochRepository;
		}

		public SyncronizationResult SyncronizeSmall()
		{
			var epochAndLacals = epochRepository.Get();

			// For a stored Epoch(4, 10, 20) this sends epoch 4 with revision 10; SyncronizeLarge
			// would send revision 20.
			return Syncronize<SmallGuestData, SmallGuestContract>(revisonableGuestRepository.SmallDataRevisionableRepository, new EpochAndRevision(epochAndLacals.SmallRevision, epochAndLacals.Number), syncApi);
		}

		public SyncronizationResult SyncronizeLarge()
		{
			var epochAndLacals = epochRepository.Get();

			return Syncronize<LargeGuestData, LargeGuestContract>(revisonableGuestRepository.LargeDataRevisionableRepository, new EpochAndRevision(epochAndLacals.LargeRevision, epochAndLacals.Number), syncApi);
		}

		private SyncronizationResult Syncronize<TEntity, TDataContract>(
			IRevisionableRepository<TEntity> entityRevisionableRepository,
			EpochAndRevision revisionBefore,
			ISyncronizationContract<TDataContract> syncApiContract)
			where TDataContract : IConvertableTo<TEntity>, IRevisionable
		{
			SyncResponseContract<TDataContract> syncResult = null;

			// Only the API call is caught; exceptions raised while applying the response reach the
			// caller.
			try
			{
				syncResult = syncApiContract.Syncronize(revisionBefore.Epoch, revisionBefore.Revision);
			}
			catch(Exception e)
			{
				return new SyncronizationResult.ExceptionalResult(e);
			}

			switch(syncResult.Result)
			{
				case SyncResult.OfflineDenied:
				{
					return new SyncronizationResult.OfflineDeniedResult();
				}
				case SyncResult.EpochMismatch:
				case SyncResult.EpochRecatedMismatch:
				{
					// Read before RecreateDatabase, which overwrites the stored epoch.
					var localEpoch = epochRepository.Get();

					RecreateDatabase(syncResult.EpochInfo.EpochNumber);

					return new SyncronizationResult.EpochMismatchResult(syncResult.EpochInfo.ToInfo(), localEpoch);
				}
				case SyncResult.Success:
				{
					// A null EpochInfo also fails this check, since null never equals the sent
					// epoch.
					if(syncResult.EpochInfo?.EpochNumber != revisionBefore.Epoch)
						throw new InvalidOperationException();

					entityRevisionableRepository.UpdateMultiple(syncResult.Data.Select(s => s.Convert()).ToArray());

					return new SyncronizationResult.SuccesfullyResult(epochRepository.Get());
				}
				default:
				{
					throw new ArgumentOutOfRangeException("Result type of " + syncResult.Result + " is not supported");
				}
			}
		}

		private void RecreateDatabase(int epochNumber)
		{
			// Guests are removed before the epoch is updated, so if removal throws the old epoch
			// stays and the next run mismatches again.
			revisonableGuestRepository.RemoveAllExcludeBindedToOrder();

			epochRepository.Update(epochNumber);
		}
	}
}
