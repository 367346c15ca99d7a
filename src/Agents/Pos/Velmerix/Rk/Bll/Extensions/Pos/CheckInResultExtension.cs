/*
 * Turns a loyalty check-in result into summed amounts and into the CardInfo records the POS side
 * shows. The three CardInfo builders differ in how they fill the discount, payment and text
 * fields. Two of them start from GetBaseCardInfoData, which sets the bonus type and the
 * paymentCard limit. Money fields are whole cents from GetCents. Any path that reaches
 * GetPaymentLimit needs a non-null result with PaymentLimits set, or it throws ArgumentException.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos
{
    using System;
    using System.Globalization;
    using System.Linq;

    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;

    using global::Pos.Api.v2.Contracts;
    using Agents.Pos.Velmerix.Rk.Bll.Helpers;

    public static class CheckInResultExtension
    {
        /// <summary>
        /// Adds DiscountSum over every operation of every program. A null result, loyalty result or
        /// program list turns the chain into null, which becomes zero, and an empty list also sums
        /// to zero.
        /// </summary>
        public static decimal GetLoyaltyDiscountAmountSum(this CheckinResult value)
        {
            return value?.LoyaltyResult?.ProgramResults?.SelectMany(p => p.Operations)
                       .Sum(o => o.DiscountSum) ?? decimal.Zero;
        }

        /// <summary>
        /// Sums MaxSum over every limit whose wallet code matches exactly, with an ordinal
        /// case-sensitive compare, and no match gives zero. For limits bonus 100, bonus 50 and
        /// paymentCard 30, asking for bonus returns 150.
        /// </summary>
        public static decimal GetPaymentLimit(this CheckinResult value, string walletCode)
        {
            if (string.IsNullOrWhiteSpace(walletCode))
            {
                throw new ArgumentException("Wallet code is empty");
            }

            if (value == null)
            {
                throw new ArgumentException("CheckinResult is empty");
            }

            if (value.PaymentLimits == null)
            {
                throw new ArgumentException("PaymentLimits is empty");
            }

            return value.PaymentLimits.Where(p => p.WalletCode == walletCode)
                .Sum(p => p.MaxSum);
        }

        public static AppliedDiscount[] ToAppliedDiscounts(this CheckinResult value)
        {
            return value?.LoyaltyResult?.ProgramResults?.ToAppliedDiscountList()
                   ?? new AppliedDiscount[0];
        }

        public static CardInfo ToCardInfo(this CheckinResult value, FastFoodModeInfo ffMode,
             PrintInfo print)
        {
            if (value == null)
            {
                return null;
            }

            var cardInfo = GetBaseCardInfoData(value, ffMode);

            cardInfo.CardHolder = value.UserData.FullName;
            // The cheque footer is used when it has text; otherwise the bonus balance line built
            // from the print mask is shown.
            cardInfo.CashTerminalInfo = string.IsNullOrWhiteSpace(value.ChequeFooter)
                ? value.GetBonusInfo(print)
                : value.ChequeFooter;

            // In bonus-as-discount mode the bonus limit is folded into the discount limit and no
            // payment is offered. With loyalty discounts of 10.50 and a bonus limit of 5.255, this
            // gives 1575 cents of discount and 0 payment, while the other branch gives 1050
            // discount and 525 payment.
            if(BonusAsDiscountHelper.BonusAsDiscountEnabledForFfCurrency())
            {
                cardInfo.DiscountNumber = (ushort)BonusAsDiscountHelper.GetDiscountCodeForFf();
                cardInfo.DiscountLimitAmount =
                    GetCents(value.GetLoyaltyDiscountAmountSum() + value.GetPaymentLimit("bonus"));
                cardInfo.PaymentAmount = 0;
            }
            else
            {
                cardInfo.DiscountNumber = (ushort)ffMode.Discount.Code;
                cardInfo.DiscountLimitAmount = GetCents(value.GetLoyaltyDiscountAmountSum());
                cardInfo.PaymentAmount = GetCents(value.GetPaymentLimit("bonus"));
            }

            return cardInfo;
        }

        /// <summary>
        /// There is no null guard, so a null result reaches GetPaymentLimit through the base data
        /// and throws ArgumentException. The loyalty discount is not granted as a limit; it is only
        /// reported in the terminal text.
        /// </summary>
        public static CardInfo ToCardInfoWithMagicCodeUserInfo(this CheckinResult value,
            RkAppSettings settings)
        {
            var cardInfo = GetBaseCardInfoData(value, settings.FfMode);
            var discountAmount = value.GetLoyaltyDiscountAmountSum();

            cardInfo.CardHolder = value.UserData?.FullName ?? "неизвестный";
            cardInfo.CashTerminalInfo = string.Format(CultureInfo.CurrentCulture,
                "Сумма скидки маркетинговых акций {0:#.00}", discountAmount);
            cardInfo.DiscountNumber = (ushort)settings.FfMode.Discount.Code;
            cardInfo.DiscountLimitAmount = 0;
            cardInfo.PaymentAmount = GetCents(value.GetPaymentLimit("bonus"));
            cardInfo.CardExtendedInfo = discountAmount > decimal.Zero
                ? "Необходимо выйти из заказа с сохранением"
                : string.Empty;

            return cardInfo;
        }

        /// <summary>
        /// Reads no payment limits and no user data, so a null result also works and gives a zero
        /// discount; every money field stays zero.
        /// </summary>
        public static CardInfo ToCardInfoAnonymousMA(this CheckinResult value,
            RkAppSettings settings)
        {
            var discountAmount = value.GetLoyaltyDiscountAmountSum();

            return new CardInfo
            {
                BonusNumber = (ushort)settings.FfMode.BonusType.Code,
                DiscountNumber = (ushort)settings.FfMode.Discount.Code,
                DiscountLimitAmount = 0,
                CardHolder = "Анонимные акции",
                PaymentAmount = 0,
                CardAmount2 = 0,
                CashTerminalInfo = string.Format(CultureInfo.CurrentCulture,
                    "Сумма скидки маркетинговых акций {0:#.00}", discountAmount),
                CardExtendedInfo = discountAmount > decimal.Zero
                    ? "Необходимо выйти из заказа с сохранением"
                    : string.Empty
            };
        }

        private static string GetBonusInfo(this CheckinResult value, PrintInfo print)
        {
            return value?.UserData.GetBonusInfo(print);
        }

        private static CardInfo GetBaseCardInfoData(CheckinResult value,
            FastFoodModeInfo ffMode)
        {
            return new CardInfo
            {
                BonusNumber = (ushort)ffMode.BonusType.Code,
                CardAmount2 =
                    GetCents(value.GetPaymentLimit("paymentCard"))
            };
        }

        /// <summary>
        /// Truncates toward zero instead of rounding, so 12.349 becomes 1234 and -1.555 becomes
        /// -155.
        /// </summary>
        private static long GetCents(decimal value)
        {
            return (long)(Math.Truncate(value * 100m));
        }
    }
}
