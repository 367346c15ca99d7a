namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    using System;

    /// <summary>
    /// Признаки выходных данных ответа GetCardInfoEx (OutKind).
    /// </summary>
    [Flags]
    public enum FarOutKind : ushort
    {
        None = 0,
        Result = 1,
        Card = 2
    }

    /// <summary>
    /// Вид ответа GetCardInfoEx (OutKind) для кассы r_keeper.
    /// </summary>
    public enum RKeeperEndpointInteractionWorkflow : ushort
    {
        FiscalCheque = 0,
        PaymentSourceInvoice = 3
    }
}
