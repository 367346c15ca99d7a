/*
 * Groups wallet payments with extra info naming the paying user; only UserId has an explicit JSON
 * name.
 */
using System;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
	public sealed class LocalPayData
	{
        public WalletPayment[] WalletPayments { get; set; }

	    public LocalPayAdditionInfo AdditionInfo { get; set; }
	}

	public sealed class LocalPayAdditionInfo
	{
	    [JsonProperty("userId")]
	    public Guid UserId { get; set; }
	}
}
