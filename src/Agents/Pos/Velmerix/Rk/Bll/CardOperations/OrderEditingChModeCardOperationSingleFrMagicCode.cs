/*
 * Handles a card scan during order editing using magic codes. The customer record is first linked
 * to the order, and the magic codes of every linked record are collected. With no credential, the
 * order is only updated with those codes. With a credential, the customer is checked in and both
 * the customer and order records are updated. In both cases a positive loyalty discount replaces
 * the order's push-discount task, and all customer records for the order are removed afterwards,
 * on success and on failure.
 */
using System;
using System.Linq;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons;
using NLog;
using Order = Pos.Api.v2.Contracts.Order;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    public class OrderEditingChModeCardOperationSingleFrMagicCode : CardOperationBase
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly ICustomerInfoRepository repoCustomers;
        private readonly IOrderInfoRepository repoOrders;
        private readonly IPushDiscountTaskInfoRepository repoPushDiscountTasks;
        private readonly OrderConverter orderConverter;
        private readonly ProductLimitsFactory productLimitsFactory;

        /// <summary>
        /// Two base dependencies are passed as null because this operation does not use them.
        /// </summary>
        public OrderEditingChModeCardOperationSingleFrMagicCode(Velmerix.Bll.Workflows.IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            IPushDiscountTaskInfoRepository repoPushDiscountTasks,
            RkAppSettings settings, GetCardInfoExParam param, OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, null, null, settings, param)
        {
            this.repoCustomers = repoCustomers;
            this.repoOrders = repoOrders;
            this.repoPushDiscountTasks = repoPushDiscountTasks;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
        }

        /// <summary>
        /// Logs begin and end. On error it logs, clears the order's customer records and rethrows.
        /// </summary>
        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Begin execution");

            try
            {
                var customerData = repoCustomers.GetByCardNumber(Param.Card);
                // Saving the OrderGuid first puts this record into the GetListByOrderGuid query
                // below, so its own magic code is included.
                customerData.OrderGuid = Param.Cheque.ChequeData.OrderGuid;
                repoCustomers.Save(customerData);
                // Blank codes are dropped. For example, three records on the order with codes in
                // two of them yield two codes.
                var existingMagicCodes = repoCustomers.GetListByOrderGuid(Param.Cheque.ChequeData.OrderGuid)
                    .Where(c => !string.IsNullOrWhiteSpace(c.MagicCode)).Select(c => c.MagicCode).ToList();

                var cheque = Param.Cheque;

                var posOrder = orderConverter.ToOrder(cheque);
                var productLimits = productLimitsFactory.GetProductLimits(cheque.ChequeData.Lines);

                // The Draft fallback is persisted only in the credential branch; the update-only
                // branch never saves the order record.
                var orderData = repoOrders.GetByGuid(Param.Cheque.ChequeData.OrderGuid) ??
                                Param.Cheque.ToOrderInfo(ChequeStateEnum.Draft);

                CheckinResult customerResult;
                if (string.IsNullOrWhiteSpace(customerData.Credential))
                {
                    // Without a credential there is no user search; the order is recalculated with
                    // the collected magic codes only.
                    customerResult = PosOperationExecutor.Do(PosOperationFactory.UpdateOrderWithMagicCodes
                            .WithGlobalRequestId(GlobalRequestId)
                            .WithLogging()
                            .WithMetrics(PosMetricSender)
                            .WithTerminalInfo(Param?.Cheque?.StationCode),
                        new UpdateOrderWithMagicCodesArgs(posOrder, productLimits.ToArray(),
                            existingMagicCodes.ToArray()));
                }
                else
                {
                    // With a credential, the user is found in the payment-systems scope and
                    // checked in together with the magic codes.
                    customerResult = PosOperationExecutor.Do(PosOperationFactory.CheckinWithMagicCodes
                            .WithGlobalRequestId(GlobalRequestId)
                            .WithLogging()
                            .WithMetrics(PosMetricSender)
                            .WithTerminalInfo(Param?.Cheque?.StationCode),
                        CheckinWithMagicCodesArgs.BySearch(customerData.Credential,
                            DomainSpecificTypes.UserSearchScope.PaymentSystems, posOrder, productLimits.ToArray(),
                            existingMagicCodes.ToArray()));

                    // Only this branch refreshes the stored profile and marks the order
                    // CheckinComplete with a fresh XML snapshot.
                    customerData.RecordDate = DateTime.Now;
                    customerData.FullName = customerResult.UserData.FullName;
                    customerData.Hash = customerResult.UserData.Hash;
                    customerData.PhotoUrl = customerResult.UserData.PhotoUrl;
                    repoCustomers.Save(customerData);

                    orderData.State = ChequeStateEnum.CheckinComplete;
                    orderData.OrderXml = XmlSerializerHelper.Current.SerializeToXml(Param.Cheque);
                    orderData.Guid = Param.Cheque.ChequeData.OrderGuid;
                    repoOrders.Save(orderData);
                }

                // Applies to the results of both branches.
                var discountAmount = customerResult.GetLoyaltyDiscountAmountSum();

                // A zero or negative sum leaves any existing push-discount task in place.
                if (discountAmount > decimal.Zero)
                {
                    repoPushDiscountTasks.RemoveByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                    repoPushDiscountTasks.Save(new PushDiscountTaskInfo
                    {
                        OrderGuid = Param.Cheque.ChequeData.OrderGuid,
                        DiscountAmount = discountAmount,
                    });
                }

                // Clears every customer record linked to the order, including the one saved above,
                // so later scans start from no collected codes.
                repoCustomers.RemoveAllByOrderGuid(Param.Cheque.ChequeData.OrderGuid);

                var response = new GetCardInfoExResp
                {
                    Result = 0,
                    CardInfo = customerResult.ToCardInfoWithMagicCodeUserInfo(Settings),
                };
                // When the result or its UserData is null, the card number becomes the override
                // code instead.
                response.CouponContent.OverrideInfo = new IdentItem
                {
                    Code = customerResult?.UserData?.Hash.ToString() ?? Param.Card.ToString(),
                };
                // These flags clear MCR payments and delete interface discounts and payments.
                response.CouponContent.ModifyOrder = new ModifyOrder
                {
                    ClearMCRPayments = 1,
                    DeleteInterfaceDiscount = 1,
                    DeleteInterfacePayments = 1,
                };
                response.OutKind = (ushort) RKeeperEndpointInteractionWorkflow.PaymentSourceInvoice;
                return response;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // Also runs on failure so records linked at the start do not remain for the next
                // scan.
                repoCustomers.RemoveAllByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                throw;
            }
            finally
            {
                logger.Debug("End execution");
            }
        }
    }
}
