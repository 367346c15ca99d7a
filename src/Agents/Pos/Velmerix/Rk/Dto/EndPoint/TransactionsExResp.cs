using System;
using System.ServiceModel;
using System.Xml.Serialization;
using TrResp = Agents.Pos.Velmerix.Rk.Dto.FarCards.TRResponse;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
	/// <summary>
	/// ответ для метода выполнения транзакций по обслуживанию карты TransactionsEx
	/// </summary>
	[XmlRoot(ElementName = "TransactionsExResp", Namespace = "")]
	[XmlSerializerFormat]
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable]
	public class TransactionsExResp
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public TransactionsExResp()
		{
			// 0 equals Consts.TransactionsExResultOk, so an unfilled response reads as success.
			// JSON must still carry "Result".
			Result = 0;
			// Pre-created so readers need no null check. SolvonorException stays null, and
			// XmlElement then leaves it out of the XML by default.
			TRResponse = new TrResp();
		}

		///<summary>
		/// <para xml:lang = "ru">
		/// Результат выполнения операции
		/// </para>
		///</summary>
		[XmlElement(ElementName = "Result")]
		[JsonProperty("Result", Required = Required.Always)]
		public int Result
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// Ответ транзакции
		/// </para>
		///</summary>
		[XmlElement(ElementName = "TRResponse")]
		[JsonProperty("TRResponse", Required = Required.Default)]
		public TrResp TRResponse
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// Детальное описание ошибки
		/// </para>
		///</summary>
		[XmlElement(ElementName = "SolvonorException")]
		[JsonProperty("SolvonorException", Required = Required.Default)]
		public SolvonorException SolvonorException
		{ get; set; }
	}
}
