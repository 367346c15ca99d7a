/*
 * Deletes finished orders older than the configured age through the order repository and always
 * returns an info result with the deleted count, including when the count is zero.
 */
using System;
using Agents.Pos.Core.DalInterfaces;
using Agents.TinyWorker;

namespace Agents.Pos.Core.Jobs
{
	public class ExpiredOrdersCleanerJob : IJob
	{
		private readonly IOrderRepository orderRepository;
		private readonly TimeSpan ordersExpirationTime;
		
		public ExpiredOrdersCleanerJob(IOrderRepository orderRepository, TimeSpan ordersExpirationTime)
		{
			// A null repository is rejected here, so Do never has to check it.
			this.orderRepository = orderRepository ?? throw new ArgumentNullException("orderRepository");
			this.ordersExpirationTime = ordersExpirationTime;
		}
		public JobResult Do()
		{
			int count;
			orderRepository.DeleteExpiredFinishedOrders(ordersExpirationTime, out count);
			return JobResult.Info(string.Format("{0} handled. {1} order(s) older than {2} from now was(were) deleted from local storage.", nameof(ExpiredOrdersCleanerJob), count, ordersExpirationTime));
        }
	}
}
