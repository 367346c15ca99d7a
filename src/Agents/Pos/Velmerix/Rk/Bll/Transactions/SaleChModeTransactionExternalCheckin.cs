/*
 * Closes an order once its last cheque arrives and that cheque may carry payments from an external
 * check-in. Cheque payments, negated cheque discounts and the order's paid prepays are each mapped
 * through the settings to a wallet code, and entries without a code are dropped. When nothing maps
 * and no user is bound to the order, it is simply closed. Otherwise the wallets and any loyalty
 * discounts are paid, and the order is closed with a bonus base derived from the order amount. The
 * static HasExternalCheckin overloads test a cheque or an order for payments that map to a wallet
 * code and carry a GUID card code.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Core.Operations;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Common;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using global::Pos.Api.v2.Contracts;
    using global::Module.Rk7XmlInterface.Client.Dto;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
    using PayArgs = Agents.Pos.Velmerix.Bll.Operations.DTO.PayArgs;
    using Agents.Pos.Velmerix.Rk.Bll.Helpers;
    using NLog;
    using ReadOnlyCollectionsExtensions;
    using TransactionsExParam = Agents.Pos.Velmerix.Rk.Dto.EndPoint.TransactionsExParam;
    using TransactionsExResp = Agents.Pos.Velmerix.Rk.Dto.EndPoint.TransactionsExResp;

    public sealed class SaleChModeTransactionExternalCheckin : TransactionBase
    {
        private readonly IConfiguration configuration;

        /// <summary>
        /// Non-null once the constructor returns, because the constructor rejects null.
        /// </summary>
        private readonly Rk7Order? rk7Order;

        /// <summary>
        /// Order and prepay amounts are held in hundredths, so dividing by this converts them to
        /// currency units; for example 12550 becomes 125.50.
        /// </summary>
        private static readonly decimal CentsCount = (decimal)100.0;

        /// <summary>
        /// Order positions in these states don't need a matching cheque line for a multi-register
        /// cheque to count as the last one.
        /// </summary>
        private static readonly IReadOnlyCollection<Rk7CheckItemStateEnum> ExcludeOrderItemStates =
            new[]
                {
                    Rk7CheckItemStateEnum.Deleted,
                    Rk7CheckItemStateEnum.Payed,
                    Rk7CheckItemStateEnum.SentToWH
                }.AsReadOnlyCollection();

        /// <summary>
        /// Only prepays in this state count as payments when the order is closed.
        /// </summary>
        private static readonly IReadOnlyCollection<Rk7CheckItemStateEnum> PayedStates =
            new[]
                {
                    Rk7CheckItemStateEnum.Payed
                }.AsReadOnlyCollection();

        /// <summary>
        /// The classificator provider, client and credentials are passed as null, and this class
        /// does not use them itself.
        /// </summary>
        public SaleChModeTransactionExternalCheckin(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender? posMetricSender,
            IConfiguration configuration,
            Rk7Order rk7Order,
            TransactionsExParam param)
            : base(
                posOperationFactory,
                posOperationExecutor,
                posMetricSender,
                rk7ClassificatorsDataProvider: null,
                rk7Client: null,
                rk7Credentials: null,
                settings: configuration.AppSettings,
                param: param,
                NLog.LogManager.GetCurrentClassLogger())
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            this.rk7Order = rk7Order ?? throw new ArgumentNullException(nameof(rk7Order));
        }

        /// <summary>
        /// True when at least one cheque payment id maps to a wallet code and its card code parses
        /// as a GUID in braced "B" form. A null cheque data or a null payment list gives false.
        /// </summary>
        public static bool HasExternalCheckin(RkAppSettings settings, Cheque сheque)
        {
            var data = сheque.ChequeData;
            if (data is null)
            {
                return false;
            }

            return data.Payments?.Any(p =>
                                          !String.IsNullOrEmpty(SolvonorPaymentInfo(settings, p.Id).Code)
                                          && Guid.TryParseExact(p.CardCode, "B", out _)) == true;
        }

        /// <summary>
        /// Scans the prepays of all sessions, treating a null session as empty and skipping deleted
        /// prepays. The prepay state is not checked here, unlike in Execute.
        /// </summary>
        public static bool HasExternalCheckin(RkAppSettings settings, Rk7Order? order)
        {
            if (order == null)
            {
                return false;
            }

            return order.Sessions.SelectMany(s => s?.Prepays ?? new List<Rk7PrepayItem>()).Any(p =>
                    !p.IsDeleted
                    && !String.IsNullOrEmpty(SolvonorPaymentInfo(settings, p.Guid).Code)
                    && Guid.TryParseExact(p.CardCode, "B", out _));
        }

        protected override TransactionsExResp Execute()
        {
            // These parses run before the try block, so missing cheque data or a malformed GUID
            // raises an exception out of Execute.
            var orderId = Guid.Parse(this.Param.Cheque.ChequeData.OrderGuid);
            var chequeId = Guid.Parse(this.Param.Cheque.ChequeData.ChequeGuid);

            // With multiple fiscal registers, only the cheque whose lines cover every remaining
            // order position closes the order. For example, positions A and B with a cheque
            // holding only A logs B and returns success without paying.
            if (this.configuration.GetOrganizationSettings().MultiFr)
            {
                var positions = this.rk7Order.Sessions.GetOrderPositions(ExcludeOrderItemStates);
                var chequeLines = this.Param.Cheque?.ChequeData?.Lines ?? new List<Line>();

                // Position GUIDs and line ids are compared without regard to case.
                if (!positions.All(i => chequeLines.Any(l => String.Equals(i.Guid, l.Id, StringComparison.OrdinalIgnoreCase))))
                {
                    var otherPositions = positions
                        .Where(i => !chequeLines.Any(l => String.Equals(i.Guid, l.Id, StringComparison.OrdinalIgnoreCase)))
                        .Select(i => i.Name);
                    this.Logger.Debug($"This is not last check:{chequeId}, folow position not paid: {String.Join(",", otherPositions)}");
                    return this.CreateSuccessResult();
                }
            }

            // Ids that don't map to a wallet code are dropped inside ToWalletPayments, so this
            // list can stay empty even when the cheque has payments.
            var payments = new List<WalletPayment>();

            if (this.Param.Cheque?.ChequeData?.Payments != null)
            {
                payments.AddRange(this.ToWalletPayments(this.Param.Cheque.ChequeData.Payments.Select(p => new KeyValuePair<string, decimal>(p.Id, p.Amount))));
            }

            if (this.Param.Cheque?.ChequeData?.Discounts != null)
            {
                // Discounts are negated, so a 50 discount enters the list with a sum of -50.
                payments.AddRange(this.ToWalletPayments(this.Param.Cheque.ChequeData.Discounts.Select(p => new KeyValuePair<string, decimal>(p.Id, -p.Amount))));
            }

            // Prepays count only if not deleted and in the paid state, and their amounts are
            // converted from hundredths.
            payments.AddRange(this.ToWalletPayments(this.rk7Order.Sessions.SelectMany(s => s?.Prepays ?? new List<Rk7PrepayItem>()).Where(p => !p.IsDeleted && PayedStates.Contains(p.State)).Select(p => new KeyValuePair<string, decimal>(p.Guid, p.Amount / CentsCount))));

            this.Logger.Debug($"Retrieved payments: {String.Join(",", payments)}");

            // The bound-user lookup runs only when no payments were found. A null answer means
            // nobody is bound, so the order is closed without pay or bonus steps. With no payments
            // but a bound user, the full close below still runs.
            if (!payments.Any() &&
                this.PosOperationExecutor.Do(this.WithTerminalInfo(this.PosOperationFactory.GetUserBindedToOrder.WithGlobalRequestId(this.GlobalRequestId).WithLogging(true), this.Param.Cheque.StationCode), orderId) == null)
            {
                this.Logger.Debug($"Gues is not binded to order:{orderId}, simple close order");
                this.PosOperationExecutor.Do(this.WithTerminalInfo(this.PosOperationFactory.SimpleCloseOrder.WithGlobalRequestId(this.GlobalRequestId).WithLogging(true), this.Param.Cheque.StationCode), orderId);
                return this.CreateSuccessResult();
            }

            // Bonus wallet sums are subtracted unless bonus-as-discount is enabled for
            // table-service currencies. For example, an amount of 100000 with a 200 bonus gives
            // 1000 - 200 = 800. Discount entries are never subtracted here.
            var sumForBonus = this.rk7Order.Amount / CentsCount - payments.Where(p => !BonusAsDiscountHelper.BonusAsDiscountEnabledForTsCurrencies() && p.WalletCode == "bonus").Sum(p => p.Sum);
            this.Logger.Debug($"Calculated sumForBonus: {sumForBonus} for close order");

            try
            {
                var discounts = new AppliedDiscount[0];
                // Applied discounts are fetched from the loyalty result only when a discount
                // wallet exists. A null result or null program list yields an empty array.
                if (payments.Any(p => p.WalletCode == "discount"))
                {
                    discounts = this.PosOperationExecutor.Do(
                            this.WithTerminalInfo(
                                this.PosOperationFactory.GetLoyaltyResult.WithGlobalRequestId(this.GlobalRequestId).WithLogging(true),
                                this.Param.Cheque.StationCode),
                            orderId)
                        ?.ProgramResults?.ToAppliedDiscountList() ?? new AppliedDiscount[0];
                }

                // Discount entries are not sent as wallets; the loyalty result's applied discounts
                // take their place in the pay call.
                var wallets = payments.Where(p => p.WalletCode != "discount").ToArray();
                // Pay is skipped when there is nothing to send, but the order is still closed.
                if (wallets.Any() || discounts.Any())
                {
                    this.PosOperationExecutor.Do(this.WithTerminalInfo(this.PosOperationFactory.Pay.WithGlobalRequestId(this.GlobalRequestId).WithLogging(true).WithMetrics(this.PosMetricSender), this.Param?.Cheque?.StationCode), new PayArgs(orderId, chequeId, wallets, discounts));
                }

                var result =
                    this.PosOperationExecutor.Do(
                        this.WithTerminalInfo(
                            this.PosOperationFactory.CloseOrder.WithGlobalRequestId(this.GlobalRequestId)
                                .WithLogging(true)
                                .WithMetrics(this.PosMetricSender),
                            this.Param.Cheque?.StationCode),
                        new CloseOrderArgs(orderId, sumForBonus));

                // An empty footer is only logged, and the close result is still returned as
                // success.
                if (String.IsNullOrEmpty(result?.ChequeFooter))
                {
                    this.Logger.Warn($"Cheque footer [{orderId}/{chequeId}] is empty, probably server is busy and operation executed localy.");
                }

                return this.CreateSuccessResult(result);
            }
            catch (Exception ex)
            {
                // A failure is reported only when payments were involved. Without payments the
                // error is logged and success is returned.
                if (payments.Any())
                {
                    return this.CreateFailedResult(-1, ex.Message);
                }
                else
                {
                    this.Logger.Warn(ex, $"An error occurred during order [{orderId}/{chequeId}] close operations . Operations will be completed in local mode.");
                    return this.CreateSuccessResult();
                }
            }
        }

        /// <summary>
        /// With a footer, the print document is built from it and the print settings. Without one,
        /// the print document carries only the configured code. The result is always 0.
        /// </summary>
        private TransactionsExResp CreateSuccessResult(IHasFooter? footer = null)
        {
            return new TransactionsExResp
            {
                TRResponse = { ModifyOrder = null, PrintDocument = footer != null ? TRResponseFactory.GetPrintDocument(footer, this.Settings.Print) : new PrintDocument { Code = this.Settings.Print.PrintDocument.Code } },
                Result = 0,
            };
        }

        /// <summary>
        /// Result 1 marks failure, and the error code and text are placed in the response.
        /// </summary>
        private TransactionsExResp CreateFailedResult(int errorCode, string errorText)
        {
            return new TransactionsExResp
            {
                TRResponse =
                {
                    ModifyOrder = null,
                    ErrorCode = errorCode,
                    ErrorText = errorText
                },
                Result = 1
            };
        }

        /// <summary>
        /// The mapping is lazy, and the callers' AddRange enumerates it at once. LegalEntityCode
        /// receives the matched fiscal currency GUID only when multiple fiscal registers are
        /// enabled, and is otherwise null.
        /// </summary>
        private IEnumerable<WalletPayment> ToWalletPayments(
            IEnumerable<KeyValuePair<string, decimal>> values)
        {
            return values
                .Select(i => new { PaymentInfo = SolvonorPaymentInfo(this.Settings, i.Key), Value = i.Value })
                .Where(i => !String.IsNullOrEmpty(i.PaymentInfo.Code))
                .Select(i => new WalletPayment
                {
                    WalletCode = i.PaymentInfo.Code,
                    Sum = i.Value,
                    LegalEntityCode = this.configuration.GetOrganizationSettings().MultiFr ? i.PaymentInfo.Guid : null,
                });
        }

        /// <summary>
        /// Maps a payment id to a wallet code and fiscal currency GUID. The checks run in a fixed
        /// order, so when one GUID is configured for several currencies, the first match wins. A
        /// non-GUID id or an id with no match gives (null, null), and callers drop that entry.
        /// </summary>
        private static (string? Code, Guid? Guid) SolvonorPaymentInfo(RkAppSettings settings, string id)
        {
            if (!Guid.TryParse(id, out var guid))
            {
                return (null, null);
            }

            if (guid.Equals(settings.FfMode.Discount.Guid))
            {
                return ("discount", settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            if (guid.Equals(settings.FfMode.BonusCurrency.Guid))
            {
                return ("bonus", settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            if (guid.Equals(settings.FfMode.PaymentCardCurrency.Guid))
            {
                return ("paymentCard", settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            // In fast-food mode, bonus-as-discount ids are still reported as bonus wallets.
            if (BonusAsDiscountHelper.IsBonusAsDiscountFastFood(guid))
            {
                return ("bonus", settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            #region TS

            // In table-service mode, settings with a "2" suffix resolve to the second fiscal
            // currency GUID, and the others resolve to the first.
            if (guid.Equals(settings.TsMode.DiscountCurrency.Guid))
            {
                return ("discount", settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            if (guid.Equals(settings.TsMode.DiscountCurrency2.Guid))
            {
                return ("discount", settings.Rkeeper.FiscalCalcCurrencyGuid2);
            }

            if (guid.Equals(settings.TsMode.DiscountAfterPrecheque.Guid))
            {
                return ("discount", settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            if (guid.Equals(settings.TsMode.DiscountAfterPrecheque2.Guid))
            {
                return ("discount", settings.Rkeeper.FiscalCalcCurrencyGuid2);
            }

            if (guid.Equals(settings.TsMode.BonusCurrency.Guid))
            {
                return ("bonus", settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            if (guid.Equals(settings.TsMode.BonusCurrency2.Guid))
            {
                return ("bonus", settings.Rkeeper.FiscalCalcCurrencyGuid2);
            }

            if (guid.Equals(settings.TsMode.PaymentCardCurrency.Guid))
            {
                return ("paymentCard", settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            if (guid.Equals(settings.TsMode.PaymentCardCurrency2.Guid))
            {
                return ("paymentCard", settings.Rkeeper.FiscalCalcCurrencyGuid2);
            }

            if (BonusAsDiscountHelper.IsBonusAsDiscountTableService(guid))
            {
                return ("bonus", settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            if (BonusAsDiscountHelper.IsBonusAsDiscountTableService2Fr(guid))
            {
                return ("bonus", settings.Rkeeper.FiscalCalcCurrencyGuid2);
            }

            #endregion TS

            return (null, null);
        }
    }
}
