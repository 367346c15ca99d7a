using System;
using System.Collections.Generic;
using System.Text;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.CardOperations;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Transactions;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Module.Rk7XmlInterface.Client.Dto;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll
{
    /// <summary>
    /// Обработка запросов модуля FarCards r_keeper: GetCardInfoEx, TransactionsEx, FindEMail, GetCardImageEx, GetDiscountLevelInfoL.
    /// Ошибка обработки возвращается кассе кодом Result = 1 и описанием в SolvonorException.
    /// </summary>
    public class FarCardsFacade
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly ICustomerInfoRepository repoCustomers;
        private readonly CardOperationFactory cardOperationFactory;
        private readonly TransactionFactory transactionFactory;
        private readonly IFindEMailOperationFactory findEMailOperationFactory;

        public FarCardsFacade(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            ICheckInInfoRepository repoCheckIns,
            IOrderPositionInfoRepository repoOrderPositions,
            IPaymentInfoRepository repoPayments,
            IPushDiscountTaskInfoRepository repoPushDiscountTasks,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider,
            IFilteredDataProvider<IList<OrderPositionFiscalBindingResult>, string> orderPositionBindingsDataProvider,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            IConfiguration configuration,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory,
            OrderLinesConverter orderLinesConverter)
        {
            this.repoCustomers = repoCustomers;

            cardOperationFactory = new CardOperationFactory(posOperationFactory, posOperationExecutor, posMetricSender, repoCustomers, repoOrders,
                repoCheckIns, repoPushDiscountTasks, configuration, orderConverter, productLimitsFactory, rk7OrderDataProvider);

            transactionFactory = new TransactionFactory(posOperationFactory, posOperationExecutor, posMetricSender, rk7OrderDataProvider,
                orderPositionBindingsDataProvider, rk7ClassificatorsDataProvider, rk7OrderListDataProvider, repoCustomers, repoOrders,
                repoOrderPositions, repoPayments, configuration, orderConverter, productLimitsFactory, orderLinesConverter);

            findEMailOperationFactory = new FindEMailOperationFactory(configuration, repoCustomers);
        }

        public GetCardInfoExResp GetCardInfoEx(GetCardInfoExParam param)
        {
            return Handle(nameof(GetCardInfoEx), param,
                () => cardOperationFactory.GetInstance(param).SetGlobalRequestId(Guid.NewGuid()).Execute() ?? new GetCardInfoExResp(),
                e => new GetCardInfoExResp { Result = Consts.GetCardInfoExResultError, SolvonorException = e });
        }

        public TransactionsExResp TransactionsEx(TransactionsExParam param)
        {
            return Handle(nameof(TransactionsEx), param,
                () => transactionFactory.GetInstance(param).SetGlobalRequestId(Guid.NewGuid()).Execute(),
                e => new TransactionsExResp { Result = Consts.TransactionsExResultError, SolvonorException = e });
        }

        public FindEMailResp FindEMail(FindEMailParam param)
        {
            return Handle(nameof(FindEMail), param,
                () => findEMailOperationFactory.GetInstance(param).Execute(),
                e => new FindEMailResp { Result = Consts.FindEMailResultError, SolvonorException = e });
        }

        public GetCardImageExResp GetCardImageEx(GetCardImageExParam param)
        {
            return Handle(nameof(GetCardImageEx), param,
                () => new GetCardImageExResp { ImageInfo = { FileName = repoCustomers.GetByCardNumber(param.Card)?.PhotoUrl } },
                e => new GetCardImageExResp { Result = Consts.GetCardImageExResultError, SolvonorException = e });
        }

        public GetDiscountLevelInfoLResp GetDiscountInfoLevelL(GetDiscountLevelInfoLParam param)
        {
            return Handle(nameof(GetDiscountInfoLevelL), param,
                () => new GetDiscountLevelInfoLResp { Result = Consts.GetDiscountLevelInfoLResultOk },
                e => new GetDiscountLevelInfoLResp { Result = Consts.GetDiscountLevelInfoLResultError, SolvonorException = e });
        }

        private TResp Handle<TParam, TResp>(string method, TParam param, Func<TResp> execute, Func<SolvonorException, TResp> error)
        {
            logger.Debug($"{method} request [{XmlSerializerHelper.Current.SerializeToXml(param, Encoding.UTF8)}]");
            TResp resp;
            try
            {
                resp = execute();
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"{method} failed");
                var e = ex.Unwrap();
                resp = error(new SolvonorException
                {
                    ExceptionClass = e.GetType().Name,
                    ExceptionMessage = e.ToWebError().Message,
                    StackTrace = e.StackTrace
                });
            }

            logger.Debug($"{method} response [{XmlSerializerHelper.Current.SerializeToXml(resp, Encoding.UTF8)}]");
            return resp;
        }
    }
}
