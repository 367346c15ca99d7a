/*
 * Copies one loyalty operation's fields into an AppliedDiscount and attaches the program id that
 * the caller supplies; a null operation yields null rather than an empty discount.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos
{
    using System;

    using global::Pos.Api.v2.Contracts;

    public static class LoyaltiOperationExtension
    {
        public static AppliedDiscount ToAppliedDiscount(this LoyaltyOperation value, Guid programId)
        {
            return value == null
                ? null
                : new AppliedDiscount
                {
                    Comment = value.Comment,
                    OperationCode = value.Code,
                    ProductCode = value.ProductCode,
                    ProductName = value.ProductName,
                    ProgramId = programId,
                    Sum = value.DiscountSum
                };
        }
    }
}
