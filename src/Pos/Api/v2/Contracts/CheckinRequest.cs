/*
 * Describes one check-in request for a user. On deserialization, Json.NET requires the profile,
 * creation time and ordering index to be present and non-null. Flow type, target, token and
 * barcode may be omitted.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
	[DataContract(Name = "checkinRequest")]
    public sealed class CheckinRequest
    {
		[DataMember(Name = "userProfile")]
		[JsonProperty("userProfile", Required = Required.Always)]
		public CheckinUserProfile UserProfile { get; set; }

		[DataMember(Name = "timeCreated")]
		[JsonProperty("timeCreated", Required = Required.Always)]
		public DateTime TimeCreated { get; set; }

		/// <summary>
		///   Порядковый номер запроса точки видимости. (Данное поле нужно для того чтобы сортировать в правильном порядке
		///   входы/выходы, когда одновременно приходят входы и выходы).
		/// </summary>
		[DataMember(Name = "index")]
		[JsonProperty("index", Required = Required.Always)]
		public long Index { get; set; }

		/// <summary>
		/// The type is nullable, so an omitted flowType stays null instead of taking the enum's
		/// default value.
		/// </summary>
		[DataMember(Name = "flowType")]
		[JsonProperty("flowType", Required = Required.Default)]
		public FlowType? FlowType { get; set; }

		[DataMember(Name = "targetId")]
		[JsonProperty("targetId", Required = Required.Default)]
		public string TargetId { get; set; }

		/// <summary>
		/// The JSON and DataMember name "token" differs from the property name UserToken.
		/// </summary>
		[DataMember(Name = "token")]
		[JsonProperty("token", Required = Required.Default)]
		public string UserToken { get; set; }

		[DataMember(Name = "barcode")]
		[JsonProperty("barcode", Required = Required.Default)]
		public string Barcode { get; set; }
	}
}
