/*
 * Converts cheque lines into API order items. Money amounts go only to qualifying lines, and every
 * item still carries its category, code, name and quantity. In ToOrderItem, a top-level line
 * (neither a "modify" line nor a child) takes its own dish amounts plus the amounts of its child
 * lines. Modifiers and children therefore appear with zero amounts, which avoids counting them
 * twice. The 2Fr variant does not roll up children, and it also prices dish lines that are
 * children. Categories can be overridden by a line attribute that is resolved through the
 * classificator data provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client.Dto;
using Pos.Api.v2.Contracts;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;

namespace Agents.Pos.Velmerix.Rk.Bll.Converters
{
    public class OrderLinesConverter
    {
        private readonly IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> classificatorsDataProvider;
        private readonly FastFoodModeInfo ffMode;
        private readonly TableServiceModeInfo tsMode;
        private readonly BonusAsDiscountInfo bonusAsDiscount;
        private readonly RkeeperInfo rKeeper;

        public OrderLinesConverter(IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> classificatorsDataProvider, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount, RkeeperInfo rKeeper)
        {
            this.classificatorsDataProvider = classificatorsDataProvider;
            this.ffMode = ffMode;
            this.tsMode = tsMode;
            this.bonusAsDiscount = bonusAsDiscount;
            this.rKeeper = rKeeper;
        }

        public OrderItem[] ToOrderItems(IList<Line> values)
        {
            // Each line is converted together with the full list so that its child lines can be
            // found. The result keeps the input order and length.
            return values.Select(line => ToOrderItem(line, values)).ToArray();
        }

        public OrderItem[] ToOrderItems2Fr(IList<Line> values)
        {
            return values.Select(ToOrderItem2Fr).ToArray();
        }

        public IList<CalcPosition> ToCalcPositions(IList<Line> values)
        {
            // A null line gives a null entry in the result rather than being skipped.
            return values.Select(l => ToCalcPosition(l, values)).ToList();
        }

        private CalcPosition ToCalcPosition(Line value, IList<Line> lines)
        {
            if (value == null)
                return null;

            var calcPos = new CalcPosition
            {
                OrderItem = ToOrderItem(value, lines),
                Line = value
            };
            return calcPos;
        }

        public OrderItem ToOrderItem2Fr(Line value)
        {
            if (value == null)
                return null;

            decimal sumAmount = 0,
                    discAmount = 0,
                    extraAmount = 0,
                    sumAfterDisc = 0;

            // A line qualifies if it is neither a modifier nor a child, or if its type is "dish"
            // in any letter case.
            if ((!string.Equals(value.LineType, "modify", StringComparison.OrdinalIgnoreCase) && !value.IsChild())
                || string.Equals(value.LineType, "dish", StringComparison.OrdinalIgnoreCase))
            {
                // This inner check is case-sensitive, so only a LineType of exactly "dish" gets
                // amounts. Other qualifying lines keep all four amounts at zero.
                if (string.Equals(value.LineType, "dish"))
                {
                    sumAmount = value.GetSourceAmount2Fr();
                    discAmount = value.GetCashboxDiscount(ffMode, tsMode, bonusAsDiscount);
                    extraAmount = value.GetCashboxExtracharge();
                    // The discount is added, not subtracted, so it lowers the total only when it
                    // is returned as negative. For example, a source of 500, a discount of -50 and
                    // an extra charge of 20 give 470.
                    sumAfterDisc = value.GetSourceAmount2Fr() + value.GetCashboxDiscount(ffMode, tsMode, bonusAsDiscount) +
                                   value.GetCashboxExtracharge();
                }
            }

            return new OrderItem
            {
                ProductCategory = GetCorrectCategoryName(value),
                ProductCode = value.Code,
                ProductName = value.Name,
                Comment = null,
                Sum = sumAmount,
                Amount = (double)value.Quantity,
                Discount = discAmount,
                Extracharge = extraAmount,
                SumAfterDiscount = sumAfterDisc
            };
        }

        private OrderItem ToOrderItem(Line value, IList<Line> lines)
        {
            if (value == null)
                return null;

            decimal sumAmount = 0,
                discAmount = 0,
                extraAmount = 0,
                sumAfterDisc = 0;

            // Unlike the 2Fr rule, a child dish is excluded here because its amounts are already
            // counted in its parent.
            if (!string.Equals(value.LineType, "modify", StringComparison.OrdinalIgnoreCase) && !value.IsChild())
            {
                if (string.Equals(value.LineType, "dish"))
                {
                    sumAmount = value.GetSourceAmount();
                    discAmount = value.GetCashboxDiscount(ffMode, tsMode, bonusAsDiscount);
                    extraAmount = value.GetCashboxExtracharge();

                    sumAfterDisc = value.GetSourceAmount() + value.GetCashboxDiscount(ffMode, tsMode, bonusAsDiscount) +
                                   value.GetCashboxExtracharge();
                }

                // Child amounts are added even when the parent is not a dish. For example, a dish
                // of 300 with modifiers of 40 and 20 gets a Sum of 360. Children are looked up in
                // the full line list.
                sumAmount += value.GetChildLines(lines).Sum(l => l.GetSourceAmount());
                discAmount += value.GetChildLines(lines).Sum(l => l.GetCashboxDiscount(ffMode, tsMode, bonusAsDiscount));
                extraAmount += value.GetChildLines(lines).Sum(l => l.GetCashboxExtracharge());
                sumAfterDisc += value.GetChildLines(lines).Sum(l => l.GetSourceAmount() + l.GetCashboxDiscount(ffMode, tsMode, bonusAsDiscount) +
                                                                    l.GetCashboxExtracharge());
            }

            // Items that do not qualify still report their quantity, but all their money fields
            // are zero.
            return new OrderItem
            {
                ProductCategory = GetCorrectCategoryName(value),
                ProductCode = value.Code,
                ProductName = value.Name,
                Comment = null,
                Sum = sumAmount,
                Amount = (double)value.Quantity,
                Discount = discAmount,
                Extracharge = extraAmount,
                SumAfterDiscount = sumAfterDisc
            };
        }

        /// <summary>
        /// The line's own Category is used unless a category attribute exists. When that attribute
        /// is present, the plain category is discarded, even if the attribute's key is blank.
        /// </summary>
        private string GetCorrectCategoryName(Line value)
        {
            if (value == null)
                return null;

            var categoryAttribute = value.LineAttributes.GetSolvonorCategory(rKeeper);

            var categoryValue = value.Category;

            if (categoryAttribute != null)
            {
                categoryValue = null;

                if (!String.IsNullOrWhiteSpace(categoryAttribute.KeyValue))
                {
                    // Blocks on the asynchronous provider until the classifiers are loaded. The
                    // key must parse as a Guid or this throws, and an unknown Guid gives a null
                    // category.
                    var classifiers = classificatorsDataProvider.GetFilteredDataAsync(Rk7ClassificatorsDataProvider.DefaultFilter).GetAwaiter().GetResult();
                    categoryValue = classifiers.GetCategory(new Guid(categoryAttribute.KeyValue), rKeeper)?.RemoteName;
                }
            }

            return categoryValue;
        }
    }
}
