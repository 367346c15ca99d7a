/*
 * Rejects the cancel-bill request: Execute always throws InvalidOperationException, so callers get
 * an exception instead of a reply. The finally block still writes the end debug entry.
 */
using System;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
	public class CancelBillChModeCardOperation : CardOperationBase
	{
		readonly ILogger logger = LogManager.GetCurrentClassLogger();

		public CancelBillChModeCardOperation(GetCardInfoExParam param) : base(null, null, null, null, null, null, param)
		{
		}

		protected override GetCardInfoExResp Execute()
		{
			logger.Debug("Execution begin");
			try
			{
				throw new InvalidOperationException();
			}
			finally
			{
				logger.Debug("Execution end");
			}
		}
	}
}
