/*
 * Handles the before-receipt request by returning a fixed reply without reading the parameter or
 * any repository. Result and OutKind are 0, the card is marked blocked with a constant reason, and
 * there are no coupons. Debug entries bracket the call.
 */
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
	public class BeforeReceiptChModeCardOperation : CardOperationBase
	{
		readonly ILogger logger = LogManager.GetCurrentClassLogger();

		public BeforeReceiptChModeCardOperation(GetCardInfoExParam param)
			: base(null, null, null, null, null, null, param)
		{
		}

		protected override GetCardInfoExResp Execute()
		{
			this.logger.Debug("Execution begin");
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
			finally
			{
				this.logger.Debug("Execution end");
			}
		}
	}
}
