/*
 * Names a product by code and the amount cancelled for it, under identical names for DataContract
 * and Json.NET, with a one-line ToString for logs.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    [DataContract(Name = "cancelledOrderItem")]
    public sealed class CancelledOrderItem
	{
		[DataMember(Name = "productCode")]
		[JsonProperty("productCode")]
		public string ProductCode { get; set; }

		[DataMember(Name = "amount")]
		[JsonProperty("amount")]
		public double Amount { get; set; }

		public override string ToString()
		{
		    return string.Format("ProductCode:[{0}] Amount:{1}", ProductCode, Amount);
		}
	}
}
