/*
 * Handles a special card that is not one of the two command codes by treating it as a reference to
 * a stored check-in. Execute derives a check-in index from the card and restaurant and loads that
 * check-in. If one is found, it resets the cheque's order on the POS side, checks in with the
 * stored token, records the customer if the returned hash is new, and answers with the customer's
 * card info. If no check-in is found, it answers with a blocked card and a "client not found"
 * reason.
 */
using System;
using System.Linq;
using Agents.DomainSpecificTypes;
using NLog;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Extensions;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons;
using Module.Rk7XmlInterface.Client.Dto;
using Pos.Api.v2.Contracts;
using CoreOperationsHelper = Agents.Pos.Core.Operations.OperationsHelper;
using RkOperationsHelper = Agents.Pos.Velmerix.Rk.Bll.Common.OperationsHelper;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    /// <summary>
    /// Класс реализующий получение данных о пользователе
    /// </summary>
    public class DefaultCmdCardOperation : CardOperationBase
    {
        private readonly ICustomerInfoRepository repoCustomers;
        private readonly ICheckInInfoRepository repoCheckIns;
        private readonly OrderConverter orderConverter;
        private readonly ProductLimitsFactory productLimitsFactory;
        private readonly IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider;

        
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public DefaultCmdCardOperation(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            ICheckInInfoRepository repoCheckIns,
            RkAppSettings settings,
            GetCardInfoExParam param,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider)
            : base(
                posOperationFactory, 
                posOperationExecutor,
                posMetricSender, 
                null, 
                null, 
                settings, 
                param)
        {
            this.repoCustomers = repoCustomers;
            this.repoCheckIns = repoCheckIns;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
            this.rk7OrderDataProvider = rk7OrderDataProvider;
        }

        /// <inheritdoc />
        protected override GetCardInfoExResp Execute()
        {
            this.logger.Debug("Execution begin");

            try
            {
                GetCardInfoExResp resp;

                // The card is negated and reduced modulo Restaurant × 1,000,000,000. For example,
                // Card -5000000000123 with Restaurant 5 gives 5000000000123 % 5000000000 = 123. A
                // Restaurant of zero makes the divisor zero, and the division throws.
                long index = (-this.Param.Card) % (this.Param.Restaurant * 1000000000L);
                CheckInInfo checkIn = this.repoCheckIns.GetByIndex(index);
                if (checkIn != null)
                {
                    Cheque cheque = this.Param.Cheque;
                    // Only reached when a check-in exists. From here on, the cheque must contain
                    // ChequeData with Lines and an OrderGuid.
                    Order order = this.orderConverter.ToOrder(cheque);
                    var productLimits = this.productLimitsFactory.GetProductLimits(cheque.ChequeData.Lines);
                    // Blocks on the asynchronous provider through Result. The order it returns
                    // only decides whether the precheque time is reset.
                    var rk7Order = this.rk7OrderDataProvider.GetFilteredDataAsync(this.Param.Cheque.ChequeData.OrderGuid).Result;
                    
                    // Reset runs before Checkin so the check-in is applied to a freshly reset
                    // order. Each call is wrapped with the global request id, logging, metrics and
                    // the cheque's station code. Guid.Parse throws if OrderGuid is not a valid
                    // GUID.
                    PosOperationExecutor.Do(
                        RkOperationsHelper.WithTerminalInfo(
                            CoreOperationsHelper.WithMetrics(
                                CoreOperationsHelper.WithLogging(
                                    RkOperationsHelper.WithGlobalRequestId<ResetArgs, object>(this.PosOperationFactory.Reset, this.GlobalRequestId),
                                    true),
                                this.PosMetricSender),
                            cheque.StationCode),
                        new ResetArgs()
                        {
                            OrderId = Guid.Parse(cheque.ChequeData.OrderGuid),
                            ResetPrechequeTime = !rk7Order.HasPrecheque()
                        });

                    // Checks in with the token stored for this index, the converted order and the
                    // product limits. The returned user data supplies both the customer record and
                    // the response.
                    var login = PosOperationExecutor.Do(
                        RkOperationsHelper.WithTerminalInfo(
                            CoreOperationsHelper.WithMetrics(
                                CoreOperationsHelper.WithLogging(
                                    RkOperationsHelper.WithGlobalRequestId<CheckinArgs, CheckinResult>(this.PosOperationFactory.Checkin, this.GlobalRequestId),
                                    true),
                                this.PosMetricSender),
                            cheque.StationCode),
                        CheckinArgs.ByToken(checkIn.Token, order, productLimits.ToArray()));

                    // Customers are keyed by the hash from the check-in result. A record is saved
                    // only when none exists, so repeated check-ins of the same user do not add
                    // duplicates and do not update the stored name or photo.
                    CustomerInfo info = this.repoCustomers.GetByHash(login.UserData.Hash);

                    if (info == null)
                    {
                        // Запись в БД
                        info = new CustomerInfo()
                        {
                            CardNumber = this.Param.Card,
                            Credential = string.Empty,
                            FullName = login.UserData.FullName,
                            Hash = login.UserData.Hash,
                            RecordDate = DateTime.Now,
                            PhotoUrl = login.UserData.PhotoUrl
                        };
                        this.repoCustomers.Save(info);
                    }

                    // OutKind combines the Result and Card flags. CouponContent uses a nested
                    // initializer, which sets members on the object the response already holds
                    // instead of assigning a new one, so that object must not be null.
                    resp = new GetCardInfoExResp
                    {
                        Result = 0,
                        CardInfo = login.ToCardInfo(this.Settings.FfMode, this.Settings.Print),
                        CouponContent =
                        {
                            OverrideInfo = new IdentItem
                            {
                                Code = login.UserData.Hash.ToString()
                            },
                            ModifyOrder = null
                        },
                        OutKind = (ushort)FarOutKind.Result | (ushort)FarOutKind.Card
                    };
                }
                else
                {
                    // An unknown index still returns Result 0 rather than an error. The card is
                    // marked blocked, and OutKind None with null coupon data carries no customer.
                    resp = new GetCardInfoExResp
                            {
                                Result = 0,
                                OutKind = (ushort)FarOutKind.None,
                                CardInfo = new CardInfo
                                            {
                                                CardBlockReason = "Клиент не найден",
                                                CardBlocked = 1
                                            },
                                SolvonorException = null,
                                CouponContent = null,
                                CouponList = null
                            };
                }

                return resp;
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown with its original stack. The finally block
                // still logs the end.
                this.logger.Error(ex);

                throw;
            }
            finally
            {
                this.logger.Debug("Execution end");
            }
        }
    }
}
