/*
 * Wraps a promocode repository and adds time cutoffs derived from PromocodeRemainToLive.
 * Reservation and pool size queries pass now + PromocodeRemainToLive, and newly reserved codes get
 * now + twice that as their time limit. Update removes expired codes before adding the new ones.
 */
using System;
using System.Linq;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core
{
	public class PromocodePool
	{
		private readonly IPromocodeRepository repository;
		public TimeSpan PromocodeRemainToLive { get; }

		public PromocodePool(IPromocodeRepository repository, TimeSpan promocodeRemainToLive)
		{
			this.repository = repository;
			PromocodeRemainToLive = promocodeRemainToLive;
		}

		public Promocode TryGetReserved(Guid orderId)
		{
			return repository.TryGetReserved(orderId);
		}

		public void AddReserved(Guid orderId, Promocode promocode)
		{
			var ttl = GetTtlForNewCodes();
			repository.AddReserved(orderId, ttl, promocode);
		}


		public Promocode TryReserve(Guid orderId)
		{
			var acceptLaterExpired = GetExpirtedValidTo();
			return repository.TryReserve(orderId, acceptLaterExpired);
		}

		public int ActualPoolSize
		{
			get
			{
				var acceptLaterExpired = GetExpirtedValidTo();
				return repository.ActualPoolSize(acceptLaterExpired);
			}
		}

		public void Update(params ReservedPromocode[] promocodes)
		{
			// The earliest WhenExpireUtc among the new codes is the removal cutoff. An empty call
			// throws from Min before the repository is touched.
			var earliestCandidateOfResending = promocodes.Min(pc => pc.WhenExpireUtc);
			repository.RemoveExpiredPromocodes(earliestCandidateOfResending);
			repository.Add(promocodes);
		}

		private DateTime GetExpirtedValidTo()
		{
			return DateTime.UtcNow.Add(PromocodeRemainToLive);
		}

		private DateTime GetTtlForNewCodes()
		{
			var utcNow = DateTime.UtcNow;
			// E.g. 10 minutes gives now + 20 minutes.
			return utcNow.AddMilliseconds(PromocodeRemainToLive.TotalMilliseconds*2);
		}
	}
}
