/*
 * Extension methods that read an order's sessions to tell whether it is fully paid, has a live
 * pre-check, or carries prepays or discounts tied to the configured bonus, discount and
 * payment-card currencies. GetPrepayItems collects the prepays that still stand after deletions.
 * ToWalletPayments and ToWalletPayments2Fr turn those prepays into one wallet total per matching
 * currency, dividing stored amounts by 100. GetOrderPositions flattens check items across
 * sessions, leaving out the states in DeletedCheckItemState unless another set is given. The Has*
 * checks hand each session to per-session helpers and stop at the first session that matches.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using global::Pos.Api.v2.Contracts;
    using Module.Rk7XmlInterface.Client.Dto;

    using ReadOnlyCollectionsExtensions;

    public static class Rk7OrderExtension
    {
        public static bool IsFullyPaid(this Rk7Order value)
        {
            // A null order counts as not fully paid. Otherwise the result is true only when the
            // full-pay total from the sessions equals their source total exactly.
            var result = false;

            if (value == null)
            {
                return result;
            }

            var fullpaied = value.Sessions.GetFullPaysAmount();
            var source = value.Sessions.GetSourceAmount();

            result = fullpaied == source;

            return result;
        }

        /// <summary>
        /// Returns prepays that no deletion cancels, gathered from every session; a null order,
        /// null sessions or no sessions give an empty list.
        /// </summary>
        public static IList<Rk7PrepayItem> GetPrepayItems(this Rk7Order value)
        {
            var result = new List<Rk7PrepayItem>();
            var deleted = new List<Rk7PrepayItem>();
            if (value == null)
            {
                return result;
            }

            if (value.Sessions == null)
            {
                return result;
            }

            if (!value.Sessions.Any())
            {
                return result;
            }

            foreach (var session in value.Sessions)
            {
                foreach (var prepay in session.Prepays)
                {
                    // Deleted entries never reach the result; they are kept only so they can
                    // cancel a live entry below.
                    if (prepay.IsDeleted)
                    {
                        deleted.Add(prepay);
                        continue;
                    }
                    result.Add(prepay);
                }
            }

            // Each deleted prepay removes at most one live prepay with the same LineGuid, whatever
            // session either came from. Example: two live entries and one deleted entry on line X
            // leave one X entry; one live and two deleted leave none.
            foreach (var prepay in deleted)
            {
                var item = result.FirstOrDefault(p => p.LineGuid == prepay.LineGuid);
                if (item != null)
                {
                    result.Remove(item);
                }
            }

            return result;
        }

        /// <summary>The to wallet payments.</summary>
        /// <param name="values">The values.</param>
        /// <param name="tsMode">The ts mode.</param>
        /// <returns>The list of <see cref="WalletPayment"/>.</returns>
        public static IReadOnlyList<WalletPayment> ToWalletPayments(this IEnumerable<Rk7PrepayItem> values, TableServiceModeInfo tsMode)
        {
            var result = new List<WalletPayment>();
            if (values == null)
            {
                return result.AsReadOnlyList();
            }

            if (tsMode == null)
            {
                return result.AsReadOnlyList();
            }

            if (!values.Any())
            {
                return result.AsReadOnlyList();
            }

            // Prepay Guids are compared with the currency Guid in "B" format (braces and hyphens),
            // ignoring case. Amounts are summed per currency and divided by 100, so a total Amount
            // of 1500 becomes a Sum of 15.00.
            if (values.Any(p => p.Guid.Equals(tsMode.PaymentCardCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)))
            {
                // Entries come out in a fixed order, paymentCard then bonus then discount, and a
                // currency gets an entry only if at least one prepay matches it.
                result.Add(
                    new WalletPayment
                    {
                        WalletCode = "paymentCard",
                        Sum = (decimal)values.Where(p => p.Guid.Equals(tsMode.PaymentCardCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)).Sum(p => p.Amount) / 100.0m
                    });
            }

            if (values.Any(p => p.Guid.Equals(tsMode.BonusCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(
                    new WalletPayment
                    {
                        WalletCode = "bonus",
                        Sum = (decimal)values.Where(p => p.Guid.Equals(tsMode.BonusCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)).Sum(p => p.Amount) / 100.0m
                    });
            }

            if (values.Any(p => p.Guid.Equals(tsMode.DiscountCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(
                    new WalletPayment
                    {
                        WalletCode = "discount",
                        Sum = (decimal)values.Where(p => p.Guid.Equals(tsMode.DiscountCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)).Sum(p => p.Amount) / 100.0m
                    });
            }
            return result.AsReadOnlyList();
        }

        /// <summary>
        /// Like ToWalletPayments, but it checks six currencies and tags each total with a
        /// legal-entity code. An empty input returns before settings is checked, so a null settings
        /// throws ArgumentNullException only when there are prepays.
        /// </summary>
        public static IList<WalletPayment> ToWalletPayments2Fr(this IEnumerable<Rk7PrepayItem> values, RkAppSettings settings)
        {
            var result = new List<WalletPayment>();
            if (!values.Any())
            {
                return result;
            }

            if (settings == null)
            {
                throw new ArgumentNullException("settings", "Settings data is absent!");
            }

            if (values.Any(p => p.Guid.Equals(settings.TsMode.PaymentCardCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)))
            {
                // The first three currencies are tagged with FiscalCalcCurrencyGuid1.
                result.Add(new WalletPayment
                {
                    WalletCode = "paymentCard",
                    Sum = (decimal)values.Where(p => p.Guid.Equals(settings.TsMode.PaymentCardCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)).Sum(p => p.Amount) / 100.0m,
                    LegalEntityCode = settings.Rkeeper.FiscalCalcCurrencyGuid1
                });
            }

            if (values.Any(p => p.Guid.Equals(settings.TsMode.BonusCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(new WalletPayment
                {
                    WalletCode = "bonus",
                    Sum = (decimal)values.Where(p => p.Guid.Equals(settings.TsMode.BonusCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)).Sum(p => p.Amount) / 100.0m,
                    LegalEntityCode = settings.Rkeeper.FiscalCalcCurrencyGuid1
                });
            }

            if (values.Any(p => p.Guid.Equals(settings.TsMode.DiscountCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(new WalletPayment
                {
                    WalletCode = "discount",
                    Sum = (decimal)values.Where(p => p.Guid.Equals(settings.TsMode.DiscountCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)).Sum(p => p.Amount) / 100.0m,
                    LegalEntityCode = settings.Rkeeper.FiscalCalcCurrencyGuid1
                });
            }

            // The second three are tagged with FiscalCalcCurrencyGuid2. The same WalletCode can
            // therefore appear twice, once for each legal entity.
            if (values.Any(p => p.Guid.Equals(settings.TsMode.PaymentCardCurrency2.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(new WalletPayment
                {
                    WalletCode = "paymentCard",
                    Sum = (decimal)values.Where(p => p.Guid.Equals(settings.TsMode.PaymentCardCurrency2.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)).Sum(p => p.Amount) / 100.0m,
                    LegalEntityCode = settings.Rkeeper.FiscalCalcCurrencyGuid2
                });
            }

            if (values.Any(p => p.Guid.Equals(settings.TsMode.BonusCurrency2.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(new WalletPayment
                {
                    WalletCode = "bonus",
                    Sum = (decimal)values.Where(p => p.Guid.Equals(settings.TsMode.BonusCurrency2.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)).Sum(p => p.Amount) / 100.0m,
                    LegalEntityCode = settings.Rkeeper.FiscalCalcCurrencyGuid2
                });
            }

            if (values.Any(p => p.Guid.Equals(settings.TsMode.DiscountCurrency2.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(new WalletPayment
                {
                    WalletCode = "discount",
                    Sum = (decimal)values.Where(p => p.Guid.Equals(settings.TsMode.DiscountCurrency2.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase)).Sum(p => p.Amount) / 100.0m,
                    LegalEntityCode = settings.Rkeeper.FiscalCalcCurrencyGuid2
                });
            }

            return result;
        }

        /// <summary>
        /// Состояния позиции, которые исключаются из выборки позиций при обработке заказа.
        /// </summary>
        public static readonly IReadOnlyCollection<Rk7CheckItemStateEnum> DeletedCheckItemState = new[] { Rk7CheckItemStateEnum.Deleted, Rk7CheckItemStateEnum.NotCooked }.AsReadOnlyCollection();

        /// <summary>
        /// Positions are appended session by session in input order. A null excludeState falls back
        /// to DeletedCheckItemState. A non-null set replaces that default rather than adding to it.
        /// </summary>
        public static IList<Rk7CheckItem> GetOrderPositions(this IEnumerable<Rk7SessionItem> values, IEnumerable<Rk7CheckItemStateEnum> excludeState = null)
        {
            var positions = new List<Rk7CheckItem>();
            if (!values.Any())
            {
                return positions;
            }

            foreach (var session in values)
            {
                positions.AddRange(session.GetPositions(excludeState ?? DeletedCheckItemState));
            }

            return positions;
        }

        /// <summary>
        /// A null order, null sessions or no sessions give false. Otherwise the result is true as
        /// soon as any session reports a matching prepay.
        /// </summary>
        public static bool HasSolvonorPayments(this Rk7Order value, RkAppSettings settings)
        {
            if (value == null)
            {
                return false;
            }

            if (value.Sessions == null)
            {
                return false;
            }

            if (!value.Sessions.Any())
            {
                return false;
            }

            return value.Sessions.Any(s => s.HasSolvonorPrepays(settings));
        }

        /// <summary>
        /// The guards match HasSolvonorPayments, but each session is asked about discounts instead.
        /// </summary>
        public static bool HasSolvonorDiscounts(this Rk7Order value, RkAppSettings settings)
        {
            if (value == null)
            {
                return false;
            }

            if (value.Sessions == null)
            {
                return false;
            }

            if (!value.Sessions.Any())
            {
                return false;
            }

            return value.Sessions.Any(s => s.HasSolvonorDiscount(settings));
        }

        public static bool HasPrecheque(this Rk7Order value)
        {
            // Sessions whose PrintCheckItems is null are skipped. A pre-check exists when any
            // session holds a print item that is a bill and is not deleted.
            return value.Sessions.Any(s => s.PrintCheckItems != null && s.PrintCheckItems.Any(c => c.IsBill && !c.IsDeleted));
        }
    }
}
