/*
 * Answers the after-transaction request with a fixed reply and touches no stored data. Result and
 * OutKind are 0, and the card is reported blocked with a constant reason. The exception, coupon
 * content and coupon list are all null. Any error is logged and rethrown.
 */
using System;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
	public class AfterTransactionChModeCardOperationMultiFr : CardOperationBase
	{
		readonly ILogger logger = LogManager.GetCurrentClassLogger();

		public AfterTransactionChModeCardOperationMultiFr(GetCardInfoExParam param)
			: base(null, null, null, null, null, null, param)
		{
		}

		protected override GetCardInfoExResp Execute()
		{
			this.logger.Trace("Execution begin");
			try
			{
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
