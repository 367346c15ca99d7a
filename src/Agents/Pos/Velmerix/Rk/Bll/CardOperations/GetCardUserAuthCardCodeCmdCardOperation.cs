/*
 * Handles the command card that asks which users are waiting to authorize. Execute fetches pending
 * check-in requests for the configured service mode and fails if there are none. When there is
 * exactly one request and AutoExecSinglePreCheckIn is on, it performs that check-in at once: it
 * stores the check-in if new, resets the order, checks in by token, records the customer and
 * returns card info. Otherwise it stores every request as a check-in and returns a one-group list
 * of users for the cashier to choose from. Every POS call is wrapped with the global request id,
 * logging, metrics and station code.
 */
using System;
using System.Collections.Generic;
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
using Agents.TinyWorker;
using Module.Rk7XmlInterface.Client.Dto;
using Pos.Api.v2.Contracts;
using CoreOperationsHelper = Agents.Pos.Core.Operations.OperationsHelper;
using RkOperationsHelper = Agents.Pos.Velmerix.Rk.Bll.Common.OperationsHelper;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    /// <summary>
    /// Получение списка клиентов
    /// </summary>
    public class GetCardUserAuthCardCodeCmdCardOperation : CardOperationBase
    {
        /// <summary>
        /// Kept as a field because Execute and both result builders read Solvonor, FfMode and Print
        /// from it directly.
        /// </summary>
        private readonly RkAppSettings settings;
        private readonly ICustomerInfoRepository repoCustomers;
        private readonly ICheckInInfoRepository repoCheckIns;
        private readonly OrderConverter orderConverter;
        private readonly ProductLimitsFactory productLimitsFactory;
        private readonly IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider;

        
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public GetCardUserAuthCardCodeCmdCardOperation(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            ICheckInInfoRepository repoCheckIns,
            RkAppSettings settings,
            GetCardInfoExParam param,
            ProductLimitsFactory productLimitsFactory,
            OrderConverter orderConverter,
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
            this.settings = settings;
            this.productLimitsFactory = productLimitsFactory;
            this.orderConverter = orderConverter;
            this.repoCustomers = repoCustomers;
            this.repoCheckIns = repoCheckIns;
            this.rk7OrderDataProvider = rk7OrderDataProvider;
        }

        /// <inheritdoc />
        protected override GetCardInfoExResp Execute()
        {
            this.logger.Debug("Execution begin");

            try
            {
                // Получить токен авторизации
                var request = this.PosOperationExecutor.Do(
                    RkOperationsHelper.WithTerminalInfo(
                        CoreOperationsHelper.WithMetrics(
                            CoreOperationsHelper.WithLogging(
                                RkOperationsHelper.WithGlobalRequestId<PosMode, CheckinRequestsResult>(this.PosOperationFactory.GetCheckinRequests, this.GlobalRequestId),
                                true),
                            this.PosMetricSender),
                        this.Param?.Cheque?.StationCode),
                    BllConverter.ToPosMode(this.settings.Solvonor.ServiceMode));

                // A null result, a null array and an empty array are all treated alike: an
                // ArgumentException is thrown, which the catch below logs and rethrows.
                if (request?.CheckinRequests == null || !request.CheckinRequests.Any())
                {
                    throw new ArgumentException("checkInRequestResults is empty");
                }

                GetCardInfoExResp resp;

                // Auto-execution needs both conditions. For example, one request with
                // AutoExecSinglePreCheckIn off still produces a selection list with one user, and
                // two requests always produce the list.
                if (request.CheckinRequests.Length == 1 && this.settings.Solvonor.AutoExecSinglePreCheckIn)
                {
                    resp = this.ProcessSingleResult(request.CheckinRequests[0]);
                }
                else
                {
                    resp = this.ProcessMultipleResult(request.CheckinRequests);
                }

                return resp;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex);

                throw;
            }
            finally
            {
                this.logger.Debug("Execution end");
            }
        }

        private GetCardInfoExResp ProcessSingleResult(CheckinRequest checkInRequest)
        {
            // An existing check-in stored under the request's index is reused. Otherwise the
            // request is converted and saved first, so later lookups by the same index find it.
            CheckInInfo checkIn = this.repoCheckIns.GetByIndex(checkInRequest.Index);
            if (checkIn == null)
            {
                checkIn = checkInRequest.ToCheckInInfo();
                this.repoCheckIns.Save(checkIn);
            }

            Cheque cheque = this.Param.Cheque;
            Order order = this.orderConverter.ToOrder(cheque);
            var productLimits = this.productLimitsFactory.GetProductLimits(cheque.ChequeData.Lines);
            // Blocks on the asynchronous provider through Result. The order it returns only
            // decides whether the precheque time is reset below.
            var rk7Order = this.rk7OrderDataProvider.GetFilteredDataAsync(this.Param.Cheque.ChequeData.OrderGuid).Result;

            // Reset must precede Checkin, as in DefaultCmdCardOperation. Guid.Parse throws if the
            // cheque's OrderGuid is not a valid GUID.
            PosOperationExecutor.Do(
                RkOperationsHelper.WithTerminalInfo(
                    CoreOperationsHelper.WithMetrics(
                        CoreOperationsHelper.WithLogging(
                            RkOperationsHelper.WithGlobalRequestId<ResetArgs, object>(this.PosOperationFactory.Reset, this.GlobalRequestId),
                            true),
                        this.PosMetricSender),
                    this.Param?.Cheque?.StationCode),
                new ResetArgs()
                {
                    OrderId = Guid.Parse(this.Param.Cheque.ChequeData.OrderGuid),
                    ResetPrechequeTime = !rk7Order.HasPrecheque()
                });

            var login = this.PosOperationExecutor.Do(
                RkOperationsHelper.WithTerminalInfo(
                    CoreOperationsHelper.WithMetrics(
                        CoreOperationsHelper.WithLogging(
                            RkOperationsHelper.WithGlobalRequestId<CheckinArgs, CheckinResult>(this.PosOperationFactory.Checkin, this.GlobalRequestId),
                            true),
                        this.PosMetricSender),
                    this.Param?.Cheque?.StationCode),
                CheckinArgs.ByToken(checkIn.Token, order, productLimits.ToArray()));

            // The customer is looked up by the hash the check-in returned. A new record is saved
            // with the command card as its CardNumber and an empty credential, and an existing
            // record is left unchanged.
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

            // CouponContent is filled through a nested initializer on the object the response
            // already holds. Its override code is the user's hash as text.
            GetCardInfoExResp resp = new GetCardInfoExResp
            {
                Result = 0,
                CardInfo = login.ToCardInfo(this.settings.FfMode, this.settings.Print),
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

            return resp;
        }

        /// <summary>
        /// Every converted check-in is saved without first checking the index, unlike the
        /// single-request path, so the repository's Save decides what happens to an index already
        /// present.
        /// </summary>
        private GetCardInfoExResp ProcessMultipleResult(CheckinRequest[] checkInRequests)
        {
            // Запись в БД
            IEnumerable<CheckInInfo> checkIns = checkInRequests.ToCheckInInfos();
            foreach (CheckInInfo checkInInfo in checkIns)
            {
                this.repoCheckIns.Save(checkInInfo);
            }

            GetCardInfoExResp resp = new GetCardInfoExResp
            {
                Result = 0,
                OutKind = (ushort)FarOutKind.Result | (ushort)FarOutKind.Card,
                SolvonorException = null,
                CardInfo = new CardInfo(),
                CouponList = new IdentList
                {
                    Hint = "Выберите пользователя",
                    Dialog = null,
                    IdentGroups = new List<IdentGroup>
                    {
                        new IdentGroup
                        {
                            // The response carries an empty CardInfo and no coupon content; the
                            // list itself is the answer. RestaurantCode is parsed with int.Parse,
                            // which throws on non-numeric or missing text, and the parsed value is
                            // passed to ToIdents when building the items.
                            RemoteName = "SingleGroup",
                            PrintName = "Список авторизованных пользователей",
                            Order = "1",
                            Items = checkInRequests.ToIdents(int.Parse(this.Param.Cheque.RestaurantCode))
                        }
                    }
                },
                CouponContent = null
            };

            return resp;
        }
    }
}
