/*
 * Clears cached customer entries once a transaction ends, then returns the same fixed blocked-card
 * reply as the multi variant. It removes the entry found by card number and, when the cheque
 * carries an order GUID, every entry tied to that order. Errors are logged and rethrown.
 */
using System;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
	public class AfterTransactionChModeCardOperationSingleFr : CardOperationBase
	{
		private readonly ILogger logger = LogManager.GetCurrentClassLogger();
		private readonly ICustomerInfoRepository repoCustomers;

		public AfterTransactionChModeCardOperationSingleFr(ICustomerInfoRepository repoCustomers, GetCardInfoExParam param)
			: base(null, null, null, null, null, null, param)
		{
			this.repoCustomers = repoCustomers;
		}

		protected override GetCardInfoExResp Execute()
		{
			this.logger.Trace("Execution begin");
			try
			{
				// When the card number finds nothing, the lookup gives null and removal is
				// skipped, so Remove never receives null.
				var phoneNumber = this.repoCustomers.GetByCardNumber(Param.Card);
				if (phoneNumber != null)
				{
					this.repoCustomers.Remove(phoneNumber);
				}

				// Null-conditional access lets a request without cheque or cheque data skip the
				// order cleanup; blank GUIDs are skipped as well.
				var orderGuid = Param.Cheque?.ChequeData?.OrderGuid;
				if (!string.IsNullOrWhiteSpace(orderGuid))
				{
					this.repoCustomers.RemoveAllByOrderGuid(orderGuid);
				}

				GetCardInfoExResp resp = new GetCardInfoExResp
				{
					Result = 0,
					OutKind = 0,
					CardInfo = new CardInfo
					{
						CardBlockReason = "Клиент не найден",
						CardBlocked = 1
					},
					SolvonorException = null,
					CouponContent = null,
					CouponList = null
				};
				return resp;
			}
			catch (Exception e)
			{
				this.logger.Error(e);
				throw;
			}
			finally
			{
				this.logger.Trace("Execution end");
			}
		}
	}
}
