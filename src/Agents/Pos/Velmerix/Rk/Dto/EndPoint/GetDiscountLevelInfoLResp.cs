using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
	/// <summary>
	/// ответ для метода получения данных скидочного уровня GetDiscountLevelInfoL
	/// </summary>
	[XmlRoot(ElementName = "GetDiscLevelInfoLResp", Namespace = "")]
	[XmlSerializerFormat]
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable]
	public class GetDiscountLevelInfoLResp
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public GetDiscountLevelInfoLResp()
		{
			// 0 equals Consts.GetDiscountLevelInfoLResultOk. JSON must carry "Result", because it
			// is Required.Always.
			Result = 0;
			// Stays null on success. Being null, it is left out of the XML entirely.
			SolvonorException = null;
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
		/// Детальное описание ошибки
		/// </para>
		///</summary>
		[XmlElement(ElementName = "SolvonorException", IsNullable = false)]
		[JsonProperty("SolvonorException", Required = Required.Default)]
		public SolvonorException SolvonorException
		{ get; set; }
	}
}
