namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    /// <summary>
    /// Режим чека (атрибут chmode запроса FarCards).
    /// </summary>
    public enum ChequeMode
    {
        NotCheck = 0,
        PrintAndAccount = 1,
        SaleRollback = 2,
        Return = 3,
        ReturnRollback = 4,
        OrderEdit = 5,
        OrderBill = 6,
        OrierCalc = 7,
        CarInfo = 8,
        InitEntrance = 9,
        AfterTransaction = 10,
        ServPrint = 11,
        CancelBill = 12,
        BeforeReceiptPrinting = 13
    }
}
