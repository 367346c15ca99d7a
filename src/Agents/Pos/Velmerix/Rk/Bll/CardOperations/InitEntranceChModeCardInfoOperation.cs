/*
 * Answers the InitEntrance cheque mode with an empty success response and no other work.
 */
using NLog;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    public class InitEntranceChModeCardInfoOperation : CardOperationBase
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public InitEntranceChModeCardInfoOperation(GetCardInfoExParam param)
            : base(null, null, null, null, null, null, param)
        {
        }

        /// <inheritdoc />
        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Execution begin");
            try
            {
                // Result 0 with OutKind None returns no card data, so no base dependency is
                // needed.
                return new GetCardInfoExResp
                {
                    Result = 0,
                    OutKind = (ushort)FarOutKind.None,
                };
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }
    }
}
