using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System;

namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
	///<summary>
	/// <para xml:lang = "ru">
	/// Детальное описание ошибки
	/// </para>
	///</summary>
	[XmlRoot(ElementName = "solvonorException", Namespace = "")]
	[XmlSerializerFormat]
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable]
	public class SolvonorException
	{
		///<summary>
		/// <para xml:lang = "ru">
		/// Класс ошибки
		/// </para>
		///</summary>
		[XmlElement(ElementName = "exception")]
		[JsonProperty("exception", Required = Required.DisallowNull)]
		public string ExceptionClass
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// Краткое описание ошибки
		/// </para>
		///</summary>
		[XmlElement(ElementName = "message")]
		[JsonProperty("message", Required = Required.Default)]
		public string ExceptionMessage
		{ get; set; }

		///<summary>
		/// <para xml:lang = "ru">
		/// Подробное описание ошибки
		/// </para>
		///</summary>
		[XmlElement(ElementName = "stackTrace")]
		[JsonProperty("stackTrace", Required = Required.Default)]
		public string StackTrace
		{ get; set; }
	}
}
