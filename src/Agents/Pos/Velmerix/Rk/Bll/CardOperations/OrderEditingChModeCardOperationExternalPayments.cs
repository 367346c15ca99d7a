/*
 * Forwards an order to the loyalty service as an external check-in when the presented card belongs
 * to a known customer. On the first pass the cheque's order guid is stored on the customer record.
 * Checkin is called directly, with no metrics or logging wrappers, and its result is discarded.
 * The response is always a bare Result 0 without card data, whether or not the customer was found.
 * Errors are logged and rethrown.
 */
#region Usings

using System;

using NLog;

using Agents.Pos.Core.Metrics;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Core.Operations;
#endregion

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    /// <summary>
    /// Built by OrderEditingChModeCardOperationFactory only when organization settings enable
    /// payment pushing and the customer's credential is recognized as external payments.
    /// </summary>
    public class OrderEditingChModeCardOperationExternalPayments : CardOperationBase
    {
        #region Private Fields

        private readonly ICustomerInfoRepository repoCustomers;

        private readonly OrderConverter orderConverter;

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Constructors and Destructors
        /// <summary>
        /// No metric sender or settings are given to the base, so nothing here may rely on them.
        /// </summary>
        public OrderEditingChModeCardOperationExternalPayments(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            ICustomerInfoRepository repoCustomers, 
            OrderConverter orderConverter,
            GetCardInfoExParam param) : base(posOperationFactory, posOperationExecutor, null, null, null, null, param)
        {
            this.repoCustomers = repoCustomers;
            this.orderConverter = orderConverter;
        }

        #endregion
        #region Protected Methods

        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Begin execution");

            try
            {
                var customerInfo = this.repoCustomers.GetByCardNumber(this.Param.Card);
                // An unknown card is not an error: nothing is sent and the plain success response
                // is still returned.
                if (customerInfo != null)
                {
                    var order = this.orderConverter.ToOrder(Param.Cheque);

                    // The guid is written only when empty, so a customer already tied to an order
                    // keeps the first one instead of taking the current cheque's guid.
                    if (string.IsNullOrEmpty(customerInfo.OrderGuid))
                    {
                        customerInfo.OrderGuid = Param.Cheque.ChequeData.OrderGuid;
                        this.repoCustomers.Save(customerInfo);
                    }

                    // The check-in result is ignored; only an exception changes the outcome.
                    this.PosOperationExecutor.Do(
                        this.PosOperationFactory.Checkin, 
                        CheckinArgs.ByExternalCheckin(order));
                }

                return new GetCardInfoExResp { Result = 0 };
            }
            catch (Exception e)
            {
                this.logger.Error(e);

                throw;
            }
            finally
            {
                logger.Debug("End execution");
            }
        }

        #endregion
    }
}
