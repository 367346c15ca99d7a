using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
	/// <summary>Событие POS-системы</summary>
	[DataContract(Name = "foreignPosEvent")]
	public class ForeignPosEvent
	{
		/// <summary>Тип события</summary>
		[JsonProperty("eventType", Required = Required.Always)]
		[DataMember(Name = "eventType")]
		public string EventType { get; set; }

		/// <summary>
		///   Тип сущности с которой связано событие.<br /> Для событий из сфер Printing и UIActivity EventScope может быть null.
		/// </summary>
		[JsonProperty("eventScope", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "eventScope")]
		public string EventScope { get; set; }

		/// <summary>Источник события</summary>
		[JsonProperty("eventSource", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "eventSource")]
		public string EventSource { get; set; }

		/// <summary>Время события</summary>
		[JsonProperty("timeStamp", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "timeStamp")]
		public string TimeStamp { get; set; }

		/// <summary>Длительность операции или процесса в миллисекундах</summary>
		[JsonProperty("duration", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "duration")]
		public long? Duration { get; set; }

		/// <summary>Было ли событие ошибочным</summary>
		[JsonProperty("isError")]
		[DataMember(Name = "isError")]
		public bool IsError { get; set; }

		/// <summary>Id OS</summary>
		[JsonProperty("osType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "osType")]
		public string OsType { get; set; }

		/// <summary>Версия OS</summary>
		[JsonProperty("osVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "osVersion")]
		public string OsVersion { get; set; }

		/// <summary>Версия приложения</summary>
		[JsonProperty("appVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "appVersion")]
		public string AppVersion { get; set; }

		/// <summary>Код ответа на http-запрос. Содержится только в тех событиях, которые касаются http-запросов</summary>
		[JsonProperty("httpStatusCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "httpStatusCode")]
		public int? HttpStatusCode { get; set; }

		/// <summary>Расширенная информация об ошибке</summary>
		[JsonProperty("stackInfo", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "stackInfo")]
		public string StackInfo { get; set; }

		/// <summary>
		///   Дополнительная информация о событии.<br /> Например имя класса в котором сгенерировалось событие ошибки.
		///   urlAddress в событиях связанных с запросами к серверу.
		/// </summary>
		[JsonProperty("message", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "message")]
		public string Message { get; set; }

		/// <summary>Код ошибки</summary>
		[JsonProperty("errorType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "errorType")]
		public string ErrorType { get; set; }

		/// <summary>Версия кассы</summary>
		[JsonProperty("cashVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		[DataMember(Name = "cashVersion")]
		public string CashVersion { get; set; }

		/// <summary>
		/// Parses the stored string on every call using the current culture. A null TimeStamp
		/// throws ArgumentNullException, and unparsable text throws FormatException.
		/// </summary>
		public DateTimeOffset GetSerializedTimestamp()
		{
			// Text without an offset gets the local machine's offset, so the same string can yield
			// different instants on machines in different time zones.
			return DateTimeOffset.Parse(TimeStamp);
		}
	}
}
