/*
 * Mutable record of an amount paid from one wallet, named by its code. The constant is the wallet
 * code that LocalPayCommand uses for bonus payments.
 */
namespace Agents.Pos.Core.Commands.DataContracts
{
    public sealed class WalletPayment
    {
        public const string BonusWalletCode = "bonus";
        public string WalletCode { get; set; }

        public decimal Sum { get; set; }

        public override string ToString()
        {
            return $"Wallet: {WalletCode} with sum {Sum}";
        }
    }
}
