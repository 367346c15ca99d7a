/*
 * Holds one agent wallet's code and its remaining balance, mapped to the same camelCase names for
 * both DataContract serializers and Json.NET.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    /// <summary>Информация об остатке счета агента</summary>
	[DataContract(Name = "balanceInfo")]
	public sealed class BalanceInfo
	{
		/// <summary>Код счета агента</summary>
		[DataMember(Name = "walletCode")]
		[JsonProperty("walletCode")]
		public string WalletCode { get; set; }

		/// <summary>Остаток</summary>
		[DataMember(Name = "balance")]
		[JsonProperty("balance")]
		public decimal Balance { get; set; }

		public override string ToString()
		{
			// The brackets keep an empty or null code visible, e.g. "WalletCode:[] Balance:0".
			return string.Format("WalletCode:[{0}] Balance:{1}", WalletCode, Balance);
		}
	}
}
