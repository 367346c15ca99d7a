using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;
using EpCheque = Agents.Pos.Velmerix.Rk.Dto.FarCards.Cheque;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
	/// <summary>
	/// запрос для метода выполнения транзакций по обслуживанию карты TransactionsEx
	/// </summary>
	[XmlRoot(ElementName = "TransactionsExParam", Namespace = "")]
	[XmlSerializerFormat]
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable]
	public class TransactionsExParam
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public TransactionsExParam()
		{
			// Created so callers can add items without a null check. Cheque is not created and
			// stays null unless assigned, which JSON allows.
			Transactions = new List<EpTransaction>();
		}

		///<summary>
		/// <para xml:lang = "ru">
		/// Транзакции
		/// </para>
		///</summary>
		[XmlArray(ElementName = "EpTransactions")]
		[XmlArrayItem(ElementName = "Item")]
		[JsonProperty("EpTransactions", Required=Required.Default)]
		public List<EpTransaction> Transactions
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// чек
		/// </para>
		///</summary>
		[XmlElement(ElementName = "Cheque")]
		[JsonProperty("Cheque", Required = Required.Default)]
		public EpCheque Cheque
		{ get; set; }
	}
}
