/*
 * Picks which card operation handles a card presented while an order is being edited, and holds
 * every dependency those operations need. GetInstance checks the cases in a fixed order: external
 * payments, missing identification, classic authorisation, anonymous marketing action, and finally
 * magic code. The first match wins. The two static predicates compare the customer's income data
 * with all customer records sharing the cheque's order guid. Because the checks run in sequence,
 * each later branch only sees requests that the earlier ones rejected.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;

using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

using Module.Rk7XmlInterface.Client.Dto;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Workflows;
#endregion

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    public class OrderEditingChModeCardOperationFactory : IOrderEditingChModeCardOperationFactory
    {
        #region Private Fields

        private readonly IConfiguration configuration;
        private readonly IVelmerixWorkflow posOperationFactory;

        private readonly IOperationExecutor posOperationExecutor;

        private readonly MetricSender posMetricSender;
        private readonly ICustomerInfoRepository repoCustomers;

        private readonly IOrderInfoRepository repoOrders;

        private readonly IPushDiscountTaskInfoRepository repoPushDiscountTasks;

        private readonly OrderConverter orderConverter;

        private readonly ProductLimitsFactory productLimitsFactory;
        
        /// <summary>
        /// Passed to the classic and anonymous marketing-action operations but not to the
        /// magic-code one.
        /// </summary>
        private readonly IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider;

        #endregion

        #region Public Constructors and Destructors

        public OrderEditingChModeCardOperationFactory(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            IPushDiscountTaskInfoRepository repoPushDiscountTasks,
            IConfiguration configuration,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider)
        {
            this.configuration = configuration;

            this.posOperationFactory = posOperationFactory;
            this.posOperationExecutor = posOperationExecutor;
            this.posMetricSender = posMetricSender;
            this.repoCustomers = repoCustomers;
            this.repoOrders = repoOrders;
            this.repoPushDiscountTasks = repoPushDiscountTasks;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
            this.rk7OrderDataProvider = rk7OrderDataProvider;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reading the customer first lets HasExternalPayments inspect its credential; the
        /// order-guid list is fetched only after the external-payments branch has been ruled out.
        /// </summary>
        public ICardOperation GetInstance(GetCardInfoExParam param)
        {
            var customerInfo = this.repoCustomers.GetByCardNumber(param.Card);
            if (this.HasExternalPayments(customerInfo))
            {
                return new OrderEditingChModeCardOperationExternalPayments(
                    this.posOperationFactory, this.posOperationExecutor, this.repoCustomers, this.orderConverter, param);
            }

            var incomeData = customerInfo.ToFindEMailIncomeData();
            // All locally stored customers attached to the same order, used to see whether any of
            // them already carries a magic code.
            var infoList = this.repoCustomers.GetListByOrderGuid(param.Cheque.ChequeData.OrderGuid);

            // Neither an auth code nor a magic code, no anonymous marketing action and no magic
            // code on the order means there is nothing to identify the customer with, so the
            // factory throws instead of returning an operation.
            if (HasExceptionCondition(incomeData, infoList))
            {
                throw new InvalidOperationException($"Customer data not found in local DB by card number [{param.Card}]");
            }

            // Example: AuthCode present, MagicCode blank, not anonymous, and every record on the
            // order without a magic code gives the classic single-FR operation.
            if (HasClassicCondition(incomeData, infoList))
            {
                return new OrderEditingChModeCardOperationSingleFrClassic(this.posOperationFactory, this.posOperationExecutor, this.posMetricSender,
                    this.repoCustomers, this.repoOrders, this.repoPushDiscountTasks, this.configuration.AppSettings, param, this.orderConverter,
                    this.productLimitsFactory, this.rk7OrderDataProvider);
            }

            // Reached only after the classic and exception checks fail; an anonymous marketing
            // action takes priority over any magic code.
            if (incomeData.IsAnonymousMarketingAction)
            {
                return new OrderEditingChModeCardOperationSingleFrAnonymousMA(this.posOperationFactory, this.posOperationExecutor, this.posMetricSender,
                    this.repoCustomers, this.repoOrders, this.repoPushDiscountTasks, this.configuration.AppSettings, param, this.orderConverter,
                    this.productLimitsFactory, this.rk7OrderDataProvider);
            }

            // By elimination this covers a magic code in the income data or on any record sharing
            // the order guid; an order with only an auth code never gets here.
            return new OrderEditingChModeCardOperationSingleFrMagicCode(this.posOperationFactory, this.posOperationExecutor, this.posMetricSender,
                this.repoCustomers, this.repoOrders, this.repoPushDiscountTasks, this.configuration.AppSettings, param, this.orderConverter,
                this.productLimitsFactory);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Identical to HasExceptionCondition except that the auth code must be present; All over
        /// an empty list is true, so an order with no stored records passes that part.
        /// </summary>
        private static bool HasClassicCondition(
            FindEMailIncomeData incomeData,
            IList<Model.CustomerInfo> infoList)
        {
            return !string.IsNullOrWhiteSpace(incomeData.AuthCode) && string.IsNullOrWhiteSpace(incomeData.MagicCode)
                   && !incomeData.IsAnonymousMarketingAction && infoList.All(c => string.IsNullOrWhiteSpace(c.MagicCode));
        }

        /// <summary>
        /// Same terms as HasClassicCondition but with a blank auth code, so for the same input at
        /// most one of the two can be true.
        /// </summary>
        private static bool HasExceptionCondition(
            FindEMailIncomeData incomeData,
            IList<Model.CustomerInfo> infoList)
        {
            return string.IsNullOrWhiteSpace(incomeData.AuthCode) && string.IsNullOrWhiteSpace(incomeData.MagicCode)
                   && !incomeData.IsAnonymousMarketingAction && infoList.All(c => string.IsNullOrWhiteSpace(c.MagicCode));
        }

        /// <summary>
        /// The organization flag is checked first, so IsExternalPayments runs only when payment
        /// pushing is enabled; a null customer passes a null credential.
        /// </summary>
        private bool HasExternalPayments(Model.CustomerInfo customerInfo)
        {
            return this.configuration.GetOrganizationSettings().PushPaymentsByFpa &&
                FindEMailOperationExternalPayments.IsExternalPayments(customerInfo?.Credential); 
        }

        #endregion
    }
}
