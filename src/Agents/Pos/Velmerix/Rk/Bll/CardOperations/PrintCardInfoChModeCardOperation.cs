/*
 * Answers a print-card-info request with a fixed response: Result 0 and OutKind set to the fiscal
 * cheque workflow. It makes no repository or POS calls.
 */
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    public class PrintCardInfoChModeCardOperation : CardOperationBase
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Only the request parameter reaches the base; every other dependency is null, so Execute
        /// must not touch them.
        /// </summary>
        public PrintCardInfoChModeCardOperation(GetCardInfoExParam param)
            : base(null, null, null, null, null, null, param)
        {
        }

        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Execution begin");

            try
            {
                return new GetCardInfoExResp
                {
                    Result = 0,
                    OutKind = (ushort) RKeeperEndpointInteractionWorkflow.FiscalCheque
                };
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }
    }
}
