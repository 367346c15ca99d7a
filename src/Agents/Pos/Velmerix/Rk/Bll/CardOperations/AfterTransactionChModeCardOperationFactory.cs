/*
 * Picks the after-transaction card operation from the organization settings. With MultiFr off it
 * builds the single variant, which also gets the customer repository. Otherwise it builds the
 * multi variant, which needs only the request parameter. Debug entries bracket each call, even
 * when building throws.
 */
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
	public class AfterTransactionChModeCardOperationFactory
	{
		private readonly ILogger logger = LogManager.GetCurrentClassLogger();
		private readonly ICustomerInfoRepository repoCustomers;

		public AfterTransactionChModeCardOperationFactory(ICustomerInfoRepository repoCustomers)
		{
			this.repoCustomers = repoCustomers;
		}

		public ICardOperation GetInstance(IConfiguration configuration, GetCardInfoExParam Param)
		{
			logger.Debug("Execution begin");
			try
			{
				if (!configuration.GetOrganizationSettings().MultiFr)
				{
					return new AfterTransactionChModeCardOperationSingleFr(repoCustomers, Param);
				}
				return new AfterTransactionChModeCardOperationMultiFr(Param);
			}
			finally
			{
				logger.Debug("Execution end");
			}
		}
	}
}
