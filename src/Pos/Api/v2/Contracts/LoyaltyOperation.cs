/*
 * Holds one discount operation in a loyalty program's result: an operation code, product code and
 * name, the discount sum and a comment.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    [DataContract(Name = "loyaltyOperation")]
    public sealed class LoyaltyOperation
	{
		[DataMember(Name = "code")]
		[JsonProperty("code")]
		public string Code { get; set; }

        [DataMember(Name = "productCode")]
        [JsonProperty("productCode")]
        public string ProductCode { get; set; }

		[DataMember(Name = "productName")]
		[JsonProperty("productName")]
        public string ProductName { get; set; }

		[DataMember(Name = "discountSum")]
		[JsonProperty("discountSum")]
        public decimal DiscountSum { get; set; }

        [DataMember(Name = "comment")]
        [JsonProperty("comment")]
        public string Comment { get; set; }


	    public override string ToString()
	    {
		    // Code is printed under the label "OperationCode". Text fields are bracketed so null
		    // or empty values show as "[]", e.g. "OperationCode:[A] ProductCode:[] ...
		    // DiscountSum:5".
		    return string.Format("OperationCode:[{0}] ProductCode:[{1}] ProductName:[{2}] DiscountSum:{3} Comment:[{4}]", Code, ProductCode, ProductName, DiscountSum, Comment);
	    }
	}
}
