namespace Agents.Pos.Velmerix.Rk.Bll.Common
{
    /// <summary>
    /// These codes are const, so their values are compiled into every assembly that uses them.
    /// </summary>
    public static class AlvevikConsts
    {
        public const string WalletCodeBonus = "bonus";

        /// <summary>
        /// Скидочные рубли
        /// </summary>
        public const string WalletCodeDiscount = "discount";
        
        /// <summary>
        /// Платежная карта
        /// </summary>
        public const string WalletCodePaymentCard = "paymentCard";
    }
}
