using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System;

namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
	///<summary>
	/// <para xml:lang = "ru">
	/// Изменение суммы транзакции с указанием ставки НДС
	/// </para>
	///</summary>
	[XmlRoot(ElementName = "transactionAmountAndTax", Namespace = "")]
	[XmlSerializerFormat]
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable]
	public class TransactionAmountAndTax
	{
		///<summary>
		/// <para xml:lang = "ru">
		/// Сумма с учетом тотального НДС
		/// </para>
		///</summary>
		[XmlElement(ElementName = "AmountWithTax")]
		[JsonProperty("AmountWithTax", Required = Required.Always)]
		public long AmountWithTax
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// Процент тотального НДС
		/// </para>
		///</summary>
		[XmlElement(ElementName = "TaxPercent")]
		[JsonProperty("TaxPercent", Required = Required.Always)]
		public ushort TaxPercent
		{ get; set; }
	}
}
