/*
 * Converts wallet payments into Rk7PrepayItem records and also compares and describes them.
 * ToPrepayItem picks a builder by wallet code alone. ToPrepayItem2Fr first picks one of two
 * setting sets by the payment's legal entity and then picks by wallet code. Every builder fills
 * the same fields: the wallet's currency reference from settings, the amount in whole cents, the
 * FarCards PdsInterface reference, and a reason reference unless settings exclude it. The builders
 * with a 2 in the name differ only in reading the second currency and reason settings.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos
{
    using System;

    using global::Pos.Api.v2.Contracts;

    using Module.Rk7XmlInterface.Client.Dto;
    using Settings;
    using Agents.Pos.Velmerix.Rk.Bll.Model;

    public static class WalletPaymentExtension
    {
        /// <summary>
        /// A null payment gives null, but null settings throw. The switch compares wallet codes
        /// exactly and with case, so any value other than paymentCard, bonus or discount, including
        /// a different casing, throws ArgumentException. The card code stays null on this path.
        /// </summary>
        public static Rk7PrepayItem ToPrepayItem(this WalletPayment value, RkAppSettings setting, string orderGuid)
        {
            if (value == null)
            {
                return null;
            }

            if (setting == null)
            {
                throw new ArgumentNullException("Application settings is absent");
            }

            switch (value.WalletCode)
            {
                case "paymentCard":
                    return ToPaymentCardPrepayItem(value, setting);
                case "bonus":
                    return ToBonusPrepayItem(value, setting);
                case "discount":
                    return ToDiscountPrepayItem(value, setting, orderGuid);
                default:
                    throw new ArgumentException("Invalid wallet payment code: [" + value.WalletCode + "]");
            }
        }

        private static Rk7PrepayItem ToBonusPrepayItem(
            this WalletPayment value,
            RkAppSettings settings,
            string cardCode = null)
        {
            // Format B wraps the guid in braces. decimal.ToInt32 drops the fraction, so a sum of
            // 12.345 becomes 1234 cents, and it throws OverflowException outside the Int32 range.
            var result = new Rk7PrepayItem
            {
                Guid = settings.TsMode.BonusCurrency.Guid.ToString("B"),
                Amount = decimal.ToInt32(value.Sum * 100m),
                CardCode = cardCode
            };

            result.Interfaces.Add(
                new Rk7RefItemBase
                {
                    Guid = settings.FarCards.PdsInterface.Guid.ToString("B")
                });

            // The reason reference is attached only when the exclusion flag is off; otherwise
            // Reason is not set here.
            if (!settings.TsMode.ExcludeBonusPrepayReason)
            {
                result.Reason = new Rk7RefItemBase
                {
                    Guid = settings.TsMode.BonusPrepayReason.Guid.ToString("B")
                };
            }

            return result;
        }

        /// <summary>
        /// Works like ToBonusPrepayItem but reads BonusCurrency2 and the second reason settings. It
        /// is reached only from ToPrepayItem2Fr for the second legal entity, which has already
        /// checked the card code.
        /// </summary>
        private static Rk7PrepayItem ToBonus2PrepayItem(
            this WalletPayment value,
            RkAppSettings settings,
            string cardCode)
        {
            var result = new Rk7PrepayItem
            {
                Guid = settings.TsMode.BonusCurrency2.Guid.ToString("B"),
                Amount = decimal.ToInt32(value.Sum * 100m),
                CardCode = cardCode
            };

            result.Interfaces.Add(
                new Rk7RefItemBase
                {
                    Guid = settings.FarCards.PdsInterface.Guid.ToString("B")
                });

            if (!settings.TsMode.ExcludeBonusPrepayReason2)
            {
                result.Reason = new Rk7RefItemBase
                {
                    Guid = settings.TsMode.BonusPrepayReason2.Guid.ToString("B")
                };
            }

            return result;
        }

        /// <summary>
        /// The payment-card builders are the only ones that set LineGuid. A fresh LineGuid is
        /// generated on each call, so converting the same payment twice yields two different lines.
        /// </summary>
        private static Rk7PrepayItem ToPaymentCardPrepayItem(
            this WalletPayment value,
            RkAppSettings settings,
            string cardCode = null)
        {
            var result = new Rk7PrepayItem
            {
                Guid = settings.TsMode.PaymentCardCurrency.Guid.ToString("B"),
                Amount = decimal.ToInt32(value.Sum * 100m),
                LineGuid = Guid.NewGuid().ToString("B"),
                CardCode = cardCode
            };

            result.Interfaces.Add(
                new Rk7RefItemBase
                {
                    Guid = settings.FarCards.PdsInterface.Guid.ToString("B")
                });

            if (!settings.TsMode.ExcludePaymentCardPrepayReason)
            {
                result.Reason = new Rk7RefItemBase
                {
                    Guid = settings.TsMode.PaymentCardPrepayReason.Guid.ToString("B")
                };
            }

            return result;
        }

        /// <summary>
        /// Second-entity counterpart of ToPaymentCardPrepayItem, with its own currency and reason
        /// settings and a fresh LineGuid.
        /// </summary>
        private static Rk7PrepayItem ToPaymentCard2PrepayItem(
            this WalletPayment value,
            RkAppSettings settings,
            string cardCode)
        {
            var result = new Rk7PrepayItem
            {
                Guid = settings.TsMode.PaymentCardCurrency2.Guid.ToString("B"),
                Amount = decimal.ToInt32(value.Sum * 100m),
                LineGuid = Guid.NewGuid().ToString("B"),
                CardCode = cardCode
            };

            result.Interfaces.Add(
                new Rk7RefItemBase
                {
                    Guid = settings.FarCards.PdsInterface.Guid.ToString("B")
                });

            if (!settings.TsMode.ExcludePaymentCardPrepayReason2)
            {
                result.Reason = new Rk7RefItemBase
                {
                    Guid = settings.TsMode.PaymentCardPrepayReason2.Guid.ToString("B")
                };
            }

            return result;
        }

        /// <summary>
        /// Discount items carry the order guid as ExtTransactionInfo, which ties the prepayment to
        /// the order it was computed for.
        /// </summary>
        private static Rk7PrepayItem ToDiscountPrepayItem(
            this WalletPayment value,
            RkAppSettings settings,
            string orderGuid,
            string cardCode = null)
        {
            var result = new Rk7PrepayItem
            {
                Guid = settings.TsMode.DiscountCurrency.Guid.ToString("B"),
                Amount = decimal.ToInt32(value.Sum * 100m),
                ExtTransactionInfo = orderGuid,
                CardCode = cardCode
            };

            result.Interfaces.Add(
                new Rk7RefItemBase
                {
                    Guid = settings.FarCards.PdsInterface.Guid.ToString("B")
                });

            if (!settings.TsMode.ExcludeDiscountPrepayReason)
            {
                result.Reason = new Rk7RefItemBase
                {
                    Guid = settings.TsMode.DiscountPrepayReason.Guid.ToString("B")
                };
            }

            return result;
        }

        /// <summary>
        /// Second-entity counterpart of ToDiscountPrepayItem, using DiscountCurrency2 and the
        /// second reason settings.
        /// </summary>
        private static Rk7PrepayItem ToDiscount2PrepayItem(
            this WalletPayment value,
            RkAppSettings settings,
            string orderGuid,
            string cardCode)
        {
            var result = new Rk7PrepayItem
            {
                Guid = settings.TsMode.DiscountCurrency2.Guid.ToString("B"),
                Amount = decimal.ToInt32(value.Sum * 100m),
                ExtTransactionInfo = orderGuid,
                CardCode = cardCode
            };

            result.Interfaces.Add(
                new Rk7RefItemBase
                {
                    Guid = settings.FarCards.PdsInterface.Guid.ToString("B")
                });

            if (!settings.TsMode.ExcludeDiscountPrepayReason2)
            {
                result.Reason = new Rk7RefItemBase
                {
                    Guid = settings.TsMode.DiscountPrepayReason2.Guid.ToString("B")
                };
            }

            return result;
        }

        /// <summary>
        /// Two payments are equal when both are non-null, their wallet codes match ignoring case
        /// and their sums are equal. The legal entity is not compared, so payments for different
        /// entities with the same code and sum count as equal.
        /// </summary>
        public static bool IsEqual(this WalletPayment value, WalletPayment vsValue)
        {
            if (value == null || vsValue == null)
            {
                return false;
            }

            return value.WalletCode.Equals(vsValue.WalletCode, StringComparison.InvariantCultureIgnoreCase) && (value.Sum == vsValue.Sum);
        }

        /// <summary>
        /// Adds a legal entity check after the code and sum match. Two payments that both lack a
        /// legal entity compare as equal, while any null payment compares as unequal.
        /// </summary>
        public static bool IsEqual2Fr(this WalletPayment value, WalletPayment vsValue)
        {
            if (value == null || vsValue == null)
            {
                return false;
            }

            if (value.WalletCode.Equals(vsValue.WalletCode, StringComparison.InvariantCultureIgnoreCase) &&
                value.Sum == vsValue.Sum)
            {
                return value.LegalEntityCode.Equals(vsValue.LegalEntityCode);
            }

            return false;
        }

        /// <summary>
        /// FrCode is the legal entity in braces format, or null when the payment has no legal
        /// entity.
        /// </summary>
        public static PaymentInfo ToPaymentInfo2Fr(this WalletPayment value, string orderGuid)
        {
            if (value == null)
            {
                return null;
            }

            return new PaymentInfo
            {
                OrderGuid = orderGuid,
                WalletCode = value.WalletCode,
                Amount = value.Sum,
                FrCode = value.LegalEntityCode?.ToString("B")
            };
        }

        /// <summary>
        /// Checks run in order: a null payment gives null, then missing settings, a missing legal
        /// entity and a blank card code each throw. A legal entity matching FiscalCalcCurrencyGuid1
        /// uses the first builders, a match with Guid2 uses the 2 builders, and any other entity
        /// throws InvalidOperationException.
        /// </summary>
        public static Rk7PrepayItem ToPrepayItem2Fr(this WalletPayment value, RkAppSettings setting, string orderGuid, string cardCode)
        {
            if (value == null)
            {
                return null;
            }

            if (setting == null)
            {
                throw new ArgumentNullException("setting", "Application settings is absent");
            }

            if (!value.LegalEntityCode.HasValue)
            {
                throw new ArgumentNullException("LegalEntityCode",
                    "Fiscal registrar identity is absent");
            }

            if (string.IsNullOrWhiteSpace(cardCode))
            {
                throw new ArgumentException("Card number is absent", "cardCode");
            }

            // This test runs first, so if both settings hold the same guid, the first set of
            // builders is used.
            if (value.LegalEntityCode.Equals(setting.Rkeeper.FiscalCalcCurrencyGuid1))
            {
                switch (value.WalletCode)
                {
                    case "paymentCard":
                        return ToPaymentCardPrepayItem(value, setting, cardCode);
                    case "bonus":
                        return ToBonusPrepayItem(value, setting, cardCode);
                    case "discount":
                        return ToDiscountPrepayItem(value, setting, orderGuid, cardCode);
                    default:
                        throw new ArgumentException("Invalid wallet payment code: [" + value.WalletCode + "]");
                }
            }

            if (value.LegalEntityCode.Equals(setting.Rkeeper.FiscalCalcCurrencyGuid2))
            {
                switch (value.WalletCode)
                {
                    case "paymentCard":
                        return ToPaymentCard2PrepayItem(value, setting, cardCode);
                    case "bonus":
                        return ToBonus2PrepayItem(value, setting, cardCode);
                    case "discount":
                        return ToDiscount2PrepayItem(value, setting, orderGuid, cardCode);
                    default:
                        throw new ArgumentException("Invalid wallet payment code: [" + value.WalletCode + "]");
                }
            }

            throw new InvalidOperationException(string.Format("Unknown fiscal registrar identity:[{0}]",
       value.LegalEntityCode));
        }
    }
}
