/*
 * Handles a service-print request by returning null instead of a response, logging the start and
 * end of execution.
 */
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    public class ServPrintChModeCardOperation : CardOperationBase
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public ServPrintChModeCardOperation(GetCardInfoExParam param)
            : base(null, null, null, null, null, null, param)
        {
        }

        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Execution begin");

            try
            {
                // No response object is built; null goes straight back to the caller of Execute.
                return null;
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }
    }
}
