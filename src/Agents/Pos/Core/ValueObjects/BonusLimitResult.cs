/*
 * Bonus limit outcomes where every value except Ok is a single bit, so reasons combine with
 * bitwise OR. For example, 0x01 | 0x04 = 5 means insufficient funds and no guest photo.
 */
namespace Agents.Pos.Core.ValueObjects
{
    public enum BonusLimitResult
    {
        Ok = 0,
        InsufficientFunds = 0x01,
        InsufficientFundsForOfflinePayment = 0x02,
        GuestHasNoPhoto = 0x04,
        HasCashDiscont = 0x08,
        GuestInfoIsOutOfDate = 0x10,
        OrderHasNoUser = 0x20,
        OrderHasNoProductLimits = 0x40,
    }
}
