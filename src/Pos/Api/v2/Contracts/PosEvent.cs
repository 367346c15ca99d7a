using System;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
	/// <summary>Событие POS-системы</summary>
	public sealed class PosEvent
	{
		/// <summary>Тип события</summary>
		[JsonProperty("eventType", Required = Required.Always)]
		public string EventType { get; set; }

		/// <summary>
		///   Тип сущности с которой связано событие.<br /> Для событий из сфер Printing и UIActivity EventScope может быть null.
		/// </summary>
		[JsonProperty("eventScope", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string EventScope { get; set; }

		/// <summary>Время события</summary>
		[JsonProperty("timeStamp", Required = Required.Always, NullValueHandling = NullValueHandling.Ignore)]
		public DateTimeOffset TimeStamp { get; set; }

		/// <summary>Длительность операции или процесса в миллисекундах</summary>
		[JsonProperty("duration", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public long? Duration { get; set; }

		/// <summary>Источник события</summary>
		[JsonProperty("eventSource", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string EventSource { get; set; }

		/// <summary>Было ли событие ошибочным</summary>
		[JsonProperty("isError")]
		public bool IsError { get; set; }

		/// <summary>Имя процедуры</summary>
		[JsonProperty("sourceMethodName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string SourceMethodName { get; set; }

		/// <summary>Код ошибки</summary>
		[JsonProperty("errorType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string ErrorType { get; set; }

		/// <summary>
		///   JSON-объект, или ссылка на него, который является запросом к серверу.<br /> Если длина запроса превыщает 50
		///   символов, то записывается сообщение об ошибке, иначе - запрос
		/// </summary>
		[JsonProperty("requestBody", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string RequestBody { get; set; }

		/// <summary>Id OS</summary>
		[JsonProperty("osType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string OsType { get; set; }

		/// <summary>Версия OS</summary>
		[JsonProperty("osVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string OsVersion { get; set; }

		/// <summary>Версия приложения</summary>
		[JsonProperty("appVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string AppVersion { get; set; }

		/// <summary>Версия кассы</summary>
		[JsonProperty("cashVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string CashVersion { get; set; }

		/// <summary>Id заказа</summary>
		[JsonProperty("orderId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string OrderId { get; set; }

		/// <summary>Внешний Id</summary>
		[JsonProperty("externalId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string ExternalId { get; set; }

		/// <summary>Код ответа на http-запрос. Содержится только в тех событиях, которые касаются http-запросов</summary>
		[JsonProperty("httpStatusCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? HttpStatusCode { get; set; }

		/// <summary>Расширенная информация об ошибке</summary>
		[JsonProperty("stackInfo", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string StackInfo { get; set; }

		/// <summary>
		///   Дополнительная информация о событии.<br /> Например имя класса в котором сгенерировалось событие ошибки.
		///   urlAddress в событиях связанных с запросами к серверу.
		/// </summary>
		[JsonProperty("message", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Message { get; set; }

		/// <summary>Режим работы кассы, в котором возникло событие (learning - обучающих, normal - обычный)</summary>
		[JsonProperty("mode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string Mode { get; set; }

		/// <summary>Идентификатор логической операции, в рамках которой возникло событие</summary>
		[JsonProperty("correlationId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int CorrelationId { get; set; }

		/// <summary>Код ошибки</summary>
		[JsonProperty("errorCode", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public int? ErrorCode { get; set; }

		/// <summary>Ответ сервера при запросе, на основании которого возникло данное событие.</summary>
		[JsonProperty("serverResponse", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string ServerResponse { get; set; }

		/// <summary>Запрос, на основании которого возникло данное событие.</summary>
		[JsonProperty("serverRequest", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string ServerRequest { get; set; }

		/// <summary>Инн организации.</summary>
		[JsonProperty("organizationId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string OrganizationId { get; set; }

		/// <summary>Телефон пользователя.</summary>
		[JsonProperty("userPhone", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string UserPhone { get; set; }

		/// <summary>ID пользователя.</summary>
		[JsonProperty("userId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
		public string UserId { get; set; }

		/// <summary>
		/// Only TimeStamp, EventType and EventScope appear in the output. Messages, request and
		/// response bodies, phone, user and organization fields are never included, whatever their
		/// values.
		/// </summary>
		public override string ToString()
		{
			// The labels are passed as format arguments, so the output reads "TimeStamp: value,
			// EventType: value, EventScope: value". A null EventScope leaves nothing after the
			// last colon. TimeStamp uses the current culture's DateTimeOffset format, including
			// the offset.
			return string.Format("{0}: {1}, {2}: {3}, {4}: {5}", "TimeStamp", TimeStamp, "EventType", EventType, "EventScope", EventScope);
		}
	}
}
