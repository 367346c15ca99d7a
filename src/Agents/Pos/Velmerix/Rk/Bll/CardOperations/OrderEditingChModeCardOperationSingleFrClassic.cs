/*
 * Handles a card scan made while an order is being edited. It first requires a stored credential
 * for the card and resets the order on the POS side. It then checks the customer in with the
 * converted order and its product limits. The result refreshes the stored customer and order
 * records, and a cheque discount of the configured after-precheque kind can queue a push-discount
 * task. Calls run in that order: customer lookup, reset, checkin, saves, response.
 */
using System;
using System.Linq;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons;
using Module.Rk7XmlInterface.Client.Dto;
using NLog;
using Order = Pos.Api.v2.Contracts.Order;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    /// <summary>
    /// The base class calls Execute; the two nulls passed to the base constructor are dependencies
    /// this operation does not use.
    /// </summary>
    public class OrderEditingChModeCardOperationSingleFrClassic : CardOperationBase
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly ICustomerInfoRepository repoCustomers;
        private readonly IOrderInfoRepository repoOrders;
        private readonly IPushDiscountTaskInfoRepository repoPushDiscountTasks;
        private readonly OrderConverter orderConverter;
        private readonly ProductLimitsFactory productLimitsFactory;
        /// <summary>
        /// Used only to learn whether the order already has a precheque before the reset.
        /// </summary>
        private readonly IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider;

        public OrderEditingChModeCardOperationSingleFrClassic(IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor, MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            IPushDiscountTaskInfoRepository repoPushDiscountTasks,
            RkAppSettings settings, GetCardInfoExParam param, OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, null, null, settings, param)
        {
            this.repoCustomers = repoCustomers;
            this.repoOrders = repoOrders;
            this.repoPushDiscountTasks = repoPushDiscountTasks;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
            this.rk7OrderDataProvider = rk7OrderDataProvider;
        }

        /// <summary>
        /// Any exception is logged and rethrown unchanged, and the end of execution is logged on
        /// both paths.
        /// </summary>
        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Execution begin");

            try
            {
                var customerData = repoCustomers.GetByCardNumber(Param.Card);

                // A missing record and a blank credential end the same way, because the checkin
                // below searches by this credential and has nothing to search with otherwise.
                if (string.IsNullOrWhiteSpace(customerData?.Credential))
                {
                    throw new NullReferenceException($"Customer credential not found in local DB by card number [{Param.Card}]");
                }

                // Blocks on the async call, so a provider failure arrives wrapped in an
                // AggregateException and goes through the catch below.
                var rk7Order = rk7OrderDataProvider.GetFilteredDataAsync(Param.Cheque.ChequeData.OrderGuid).Result;
                
                // The reset runs before the checkin. ResetPrechequeTime is true only when the
                // order has no precheque, so an existing precheque time is kept. The Guid
                // constructor throws FormatException if OrderGuid is not a GUID string.
                PosOperationExecutor.Do(PosOperationFactory.Reset.WithGlobalRequestId(GlobalRequestId)
                    .WithLogging()
                    .WithMetrics(PosMetricSender)
                    .WithTerminalInfo(Param?.Cheque?.StationCode),
                    
                    new ResetArgs
                    {
                        OrderId = new Guid(Param.Cheque.ChequeData.OrderGuid),
                        ResetPrechequeTime = !rk7Order.HasPrecheque()
                    });

                var cheque = Param.Cheque;
                var posOrder = orderConverter.ToOrder(cheque);
                // Limits are built from the cheque lines and sent as an array with the converted
                // order.
                var productLimits = productLimitsFactory.GetProductLimits(cheque.ChequeData.Lines);

                // Looks up the user by credential within the payment-systems scope; the result
                // supplies both the profile data and the loyalty discounts used below.
                var result = PosOperationExecutor.Do(PosOperationFactory.Checkin.WithGlobalRequestId(GlobalRequestId)
                    .WithLogging()
                    .WithMetrics(PosMetricSender)
                    .WithTerminalInfo(Param?.Cheque?.StationCode),
                    CheckinArgs.BySearch(customerData.Credential, DomainSpecificTypes.UserSearchScope.PaymentSystems, posOrder, productLimits.ToArray()));
                
                // Refreshes the cached profile from the checkin and links the record to this
                // order.
                customerData.RecordDate = DateTime.Now;
                customerData.FullName = result.UserData.FullName;
                customerData.Hash = result.UserData.Hash;
                customerData.PhotoUrl = result.UserData.PhotoUrl;
                customerData.OrderGuid = Param.Cheque.ChequeData.OrderGuid;

                repoCustomers.Save(customerData);

                // An existing record is reused, otherwise one is built from the cheque. Either way
                // the state is set to CheckinComplete and the XML snapshot of the cheque is
                // overwritten.
                var orderData = repoOrders.GetByGuid(Param.Cheque.ChequeData.OrderGuid) ?? Param.Cheque.ToOrderInfo(ChequeStateEnum.CheckinComplete);
                orderData.State = ChequeStateEnum.CheckinComplete;
                orderData.OrderXml = XmlSerializerHelper.Current.SerializeToXml(Param.Cheque);
                orderData.Guid = Param.Cheque.ChequeData.OrderGuid;

                repoOrders.Save(orderData);

                // Default card info, replaced below when the after-precheque discount is present.
                var cardInfo = result.ToCardInfo(Settings.FfMode, Settings.Print);

                // True only if some cheque discount's Id parses to the configured Guid and its
                // amount is non-zero. For example, amount 50 enters the branch and amount 0 does
                // not. An Id that is not a GUID string throws here.
                if (Param.Cheque.ChequeData.Discounts != null && Param.Cheque.ChequeData.Discounts.Any(d =>
                        Settings.TsMode.DiscountAfterPrecheque.Guid.Equals(new Guid(d.Id)) && d.Amount != decimal.Zero))
                {
                    // A task is queued only for a positive sum. Earlier tasks for the order are
                    // removed first, so the new amount replaces any earlier one.
                    var discountSum = result.GetLoyaltyDiscountAmountSum();
                    if (discountSum > decimal.Zero)
                    {
                        repoPushDiscountTasks.RemoveByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                        repoPushDiscountTasks.Save(new PushDiscountTaskInfo
                        {
                            OrderGuid = Param.Cheque.ChequeData.OrderGuid,
                            DiscountAmount = discountSum,
                        });
                    }

                    //скидка учитывается при пречеке, пречек уже напечатан
                    cardInfo = result.ToCardInfoWithMagicCodeUserInfo(Settings);
                }

                // The user hash is returned as the override code. The ModifyOrder flags clear MCR
                // payments and delete interface discounts and payments, and OutKind selects the
                // invoice payment source.
                return new GetCardInfoExResp
                {
                    CardInfo = cardInfo,
                    CouponContent =
                        {
                            OverrideInfo = new IdentItem {Code = result.UserData.Hash.ToString()},

                            ModifyOrder = new ModifyOrder
                            {
                                ClearMCRPayments = 1,
                                DeleteInterfaceDiscount = 1,
                                DeleteInterfacePayments = 1
                            }
                        },
                    OutKind = (ushort) RKeeperEndpointInteractionWorkflow.PaymentSourceInvoice
                };
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace.
                logger.Error(ex);
                throw;
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }
    }
}
