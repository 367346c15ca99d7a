/*
 * Handles a card presented while the cheque is open by doing nothing remote: every base dependency
 * except the parameter is null, and Execute always returns Result 0 with OutKind 0 and no card
 * data, bracketed by debug log lines.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    using NLog;

    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    /// <summary>
    /// Режим ЧЕК открыт
    /// </summary>
    public class OrderBillChModeCardOperation : CardOperationBase
    {
        #region Fields

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region Constructors

        public OrderBillChModeCardOperation(GetCardInfoExParam param) : base(null, null, null, null, null, null, param)
        {
        }

        #endregion

        #region Public Methods

        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Execution begin");
            try
            {
                return new GetCardInfoExResp { Result = 0, OutKind = 0 };
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }

        #endregion
    }
}
