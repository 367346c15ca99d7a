using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
	/// <summary>
	/// ответ для метода получения данных карты GetCardInfoEx
	/// </summary>
	[XmlRoot(ElementName = "GetCardInfoExResp", Namespace = "")]
	[XmlSerializerFormat]
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable]
	public class GetCardInfoExResp
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public GetCardInfoExResp()
		{
			// 0 equals Consts.GetCardInfoExResultOk, so a response nobody fills in reads as
			// success. A JSON body without "Result" fails to deserialize, because the property is
			// Required.Always.
			Result = 0;
			// 0 equals Consts.OutputKindBase. CouponContent and CouponList are meant to be read
			// only for OutputKindCouponContent (3) and OutputKindCoupons (4).
			OutKind = 0;

			// Created up front so a fresh response never holds null here. "Info" must still appear
			// in JSON, though its value may be null.
			this.CardInfo = new CardInfo();
			this.CouponContent = new IdentInfo();
			this.CouponList = new IdentList();
			// With IsNullable = false, a null value leaves the element out of the XML instead of
			// writing it as nil.
			this.SolvonorException = null;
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
		/// Тип выходных данных
		/// </para>
		///</summary>
		[XmlElement(ElementName = "OutKind")]
		[JsonProperty("OutKind", Required = Required.Always)]
		public ushort OutKind
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// Информация о карте
		/// </para>
		///</summary>
		[XmlElement(ElementName = "Info")]
		[JsonProperty("Info", Required = Required.AllowNull)]
		public CardInfo CardInfo
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// Информация о содержимом купона
		/// </para>
		///</summary>
		[XmlElement(ElementName = "CouponContent")]
		[JsonProperty("CouponContent", Required = Required.AllowNull)]
		public IdentInfo CouponContent
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// Список купонов
		/// </para>
		///</summary>
		[XmlElement(ElementName = "CouponList")]
		[JsonProperty("CouponList", Required = Required.AllowNull)]
		public IdentList CouponList
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// Детальное описание ошибки
		/// </para>
		///</summary>
		[XmlElement(ElementName = "SolvonorException", IsNullable = false)]
		[JsonProperty("SolvonorException", Required = Required.Default)]
		public SolvonorException SolvonorException
		{ get; set; }
	}
}
