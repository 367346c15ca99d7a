namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Known values for the WalletCode fields. They are exact strings, so case and spelling must
    /// match.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// Код кошелька для бонусов.
        /// </summary>
        public const string BonusWalletCode = "bonus";
        
        /// <summary>
        /// Код кошелька для денег, пришедших карточкой. 
        /// </summary>
        public const string PaymentCardWalletCode = "paymentCard";
        
        /// <summary>
        /// Код кошелька для скидок. 
        /// </summary>
        public const string DiscountWalletCode = "discount";
    }
}
