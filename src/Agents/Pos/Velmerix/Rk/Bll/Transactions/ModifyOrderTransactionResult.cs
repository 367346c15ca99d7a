namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    /// <summary>
    /// Результат TransactionsEx для кассы: завершить транзакцию (0) или продолжить с ошибкой (1).
    /// </summary>
    public static class ModifyOrderTransactionResult
    {
        public const int TerminateTransaction = 0;

        public const int Continue = 1;
    }
}
