/*
 * Refunds the interface payments and discounts of a returned cheque that has an external check-in
 * payment, sending them in one Refund operation. The factory calls HasExternalCheckin to choose
 * this transaction. Execute maps each payment and discount id through SolvonorPaymentInfo, keeps
 * only the ids it recognises, and turns them into wallet refunds. Cancelled order items come from
 * the cheque lines. The reply tells the register to clear MCR payments and delete interface
 * payments and discounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Helpers;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using NLog;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    public class ReturnChModeTransactionExternalCheckin : TransactionBase
    {
        /// <summary>
        /// Kept alongside the settings given to the base class because ToWalletRefunds reads the
        /// organization's MultiFr flag from it whenever refunds are built.
        /// </summary>
        private readonly IConfiguration configuration;

        public ReturnChModeTransactionExternalCheckin(IVelmerixWorkflow posOperationFactory, IOperationExecutor posOperationExecutor, MetricSender posMetricSender,
            IConfiguration configuration,
            TransactionsExParam param) : base(posOperationFactory, posOperationExecutor, posMetricSender, null, null, null, configuration.AppSettings, param, LogManager.GetCurrentClassLogger())
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            this.configuration = configuration;
        }

        /// <summary>
        /// True only when some payment both maps to a named wallet in SolvonorPaymentInfo and has a
        /// CardCode that parses as a braced GUID in format B, such as
        /// {00000000-0000-0000-0000-000000000000} in shape. A missing ChequeData or Payments list
        /// makes the nullable result null, which is not equal to true, so the method returns false.
        /// </summary>
        public static bool HasExternalCheckin(RkAppSettings settings, Cheque сheque)
        {
            return (сheque.ChequeData?.Payments?.Any(
                        p => !string.IsNullOrEmpty(SolvonorPaymentInfo(settings, p.Id).Name) && Guid.TryParseExact(p.CardCode, "B", out Guid _))) ==
                   true;
        }

        protected override TransactionsExResp Execute()
        {
            List<WalletRefund> refunds = new List<WalletRefund>();

            if (Param.Cheque?.ChequeData?.Payments != null)
            {
                // Payments keep their sign, so a payment of 300 becomes a wallet refund with Sum
                // 300.
                refunds.AddRange(ToWalletRefunds(Param.Cheque.ChequeData.Payments.Select(p => new KeyValuePair<string, decimal>(p.Id, p.Amount))));
            }

            if (Param.Cheque?.ChequeData?.Discounts != null)
            {
                // Discount amounts are negated, so a discount of 50 becomes a refund entry with
                // Sum -50, the opposite sign to payments.
                refunds.AddRange(ToWalletRefunds(Param.Cheque.ChequeData.Discounts.Select(p => new KeyValuePair<string, decimal>(p.Id, -p.Amount))));
            }

            Logger.Debug($"Retrieved refunds: {string.Join(",", refunds)}");

            // With no recognised payments or discounts, no Refund is sent, but the same reply
            // below is still returned.
            if (refunds.Any())
            {
                // Child lines and lines of type modify, in any letter case, are left out. Only the
                // remaining lines are reported as cancelled items.
                var cancelledItems = Param.Cheque.ChequeData.Lines.Where(l => !l.IsChild() && !string.Equals(l.LineType, "modify", StringComparison.InvariantCultureIgnoreCase))
                    .ToList()
                    .ToCanceledOrderItems();

                // Each call gets a fresh session GUID. The order is identified by OrderGuid, and
                // the Guid constructor throws if that string is not a valid GUID.
                PosOperationExecutor.Do(PosOperationFactory.Refund.WithGlobalRequestId(GlobalRequestId).WithLogging(true).WithMetrics(PosMetricSender).WithTerminalInfo(Param?.Cheque?.StationCode),
                    new RefundArg(
                        new Guid(Param.Cheque.ChequeData.OrderGuid),
                        Guid.NewGuid(),
                        refunds.ToArray(),
                        cancelledItems.ToArray()));
            }

            // The reply is the same whether or not a refund was sent: Result 0 and all three
            // ModifyOrder flags set to 1.
            return new TransactionsExResp
            {
                Result = 0,
                SolvonorException = null,
                TRResponse = new TRResponse
                {
                    PrintDocument = null,
                    ModifyOrder = new ModifyOrder
                    {
                        ClearMCRPayments = 1,
                        DeleteInterfacePayments = 1,
                        DeleteInterfaceDiscount = 1
                    }
                }
            };
        }

        /// <summary>
        /// Pairs each id with its amount, drops ids that SolvonorPaymentInfo does not name, and
        /// sets LegalEntityCode to the mapped currency GUID only when MultiFr is set, otherwise
        /// null. The sequence is lazy, so organization settings are read when AddRange in Execute
        /// enumerates it.
        /// </summary>
        private IEnumerable<WalletRefund> ToWalletRefunds(IEnumerable<KeyValuePair<string, decimal>> values)
        {
            return values.Select(i => new
                {
                    PaymentInfo = SolvonorPaymentInfo(this.Settings, i.Key),
                    Value = i.Value
                })
                .Where(i => !string.IsNullOrEmpty(i.PaymentInfo.Name))
                .Select(i => new WalletRefund()
                {
                    WalletCode = i.PaymentInfo.Name,
                    Sum = i.Value,
                    LegalEntityCode = !configuration.GetOrganizationSettings().MultiFr
                        ? (Guid?)null
                        : i.PaymentInfo.CheckIn
                });
        }

        /// <summary>
        /// Информация об оплате наличен карточкой и т.п.
        /// Ссылается на присвоенные вручную коды кошельков для типизации оплат
        /// </summary>
        private static (string Name, Guid? CheckIn) SolvonorPaymentInfo(RkAppSettings settings, string id)
        {
            // Ids that are not GUIDs, like GUIDs that match nothing below, return (null, null),
            // which callers treat as not a wallet payment.
            if (!Guid.TryParse(id, out Guid idGuid))
            {
                return (null,null);
            }

            // Checks run in a fixed order and the first match wins, so a GUID configured under
            // several currencies takes the earliest mapping.
            if (idGuid.Equals(settings.FfMode.BonusCurrency.Guid))
            {
                return (Name: "bonus", CheckIn: settings.Rkeeper.FiscalCalcCurrencyGuid1);

            }
            if (idGuid.Equals(settings.FfMode.PaymentCardCurrency.Guid))
            {
                return (Name: "paymentCard", CheckIn: settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }
            if (BonusAsDiscountHelper.IsBonusAsDiscountFastFood(idGuid))
            {
                return (Name: "bonus", CheckIn: settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }

            if (idGuid.Equals(settings.TsMode.BonusCurrency.Guid))
            {
                return (Name: "bonus", CheckIn: settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }
            // Only BonusCurrency2, PaymentCardCurrency2 and the 2Fr discount check map to
            // FiscalCalcCurrencyGuid2. Every other match uses FiscalCalcCurrencyGuid1.
            if (idGuid.Equals(settings.TsMode.BonusCurrency2.Guid))
            {
                return (Name: "bonus", CheckIn: settings.Rkeeper.FiscalCalcCurrencyGuid2);
            }
            if (idGuid.Equals(settings.TsMode.PaymentCardCurrency.Guid))
            {
                return (Name: "paymentCard", CheckIn: settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }
            if (idGuid.Equals(settings.TsMode.PaymentCardCurrency2.Guid))
            {
                return (Name: "paymentCard", CheckIn: settings.Rkeeper.FiscalCalcCurrencyGuid2);
            }
            if (BonusAsDiscountHelper.IsBonusAsDiscountTableService(idGuid))
            {
                return (Name: "bonus", CheckIn: settings.Rkeeper.FiscalCalcCurrencyGuid1);
            }
            if (BonusAsDiscountHelper.IsBonusAsDiscountTableService2Fr(idGuid))
            {
                return (Name: "bonus", CheckIn: settings.Rkeeper.FiscalCalcCurrencyGuid2);
            }

            return (null,null);
        }
    }
}
