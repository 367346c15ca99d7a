/*
 * Describes one notification sent to a POS about an order: a type code, a message, the guest's
 * data and a Content object whose shape depends on that type. Every member is mapped both for
 * DataContract serialization and for Json.NET under the same names. PaymentNotification is the
 * content type declared as known, and AsPaymentNotification reads it back; the NotificationTypes
 * constants and the IsCancellingNotification extension interpret the type code. ToString builds
 * multi-line text for logs.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts.Notifications
{
    /// <summary>
    /// KnownType lets the DataContract serializer accept a PaymentNotification in the object-typed
    /// Content member.
    /// </summary>
    [DataContract(Name = "notification")]
    [KnownType(typeof(PaymentNotification))]
    public sealed class Notification
    {
        /// <summary>
        /// Идентификатор нотификации.
        /// </summary>
        [DataMember(Name = "id")]
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        [DataMember(Name = "orderId")]
        [JsonProperty("orderId")]
        public Guid? OrderId { get; set; }

        /// <summary>
        /// Дата создания.
        /// </summary>
        [DataMember(Name = "createdOn")]
        [JsonProperty("createdOn")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Тип нотификации.
        /// </summary>
        [DataMember(Name = "notificationType")]
        [JsonProperty("notificationType")]
        public int NotificationType { get; set; }
        
        /// <summary>
        /// Сообщение.
        /// </summary>
        [DataMember(Name = "message")]
        [JsonProperty("message")]
        public string Message { get; set; }
        
        /// <summary>
        /// Данные пользователя.
        /// </summary>
        [DataMember(Name = "userData")]
        [JsonProperty("userData")]
        public UserData UserData { get; set; }

        /// <summary>
        /// Содержимое, которое зависит от типа нотификации.
        /// </summary>
        [DataMember(Name = "content")]
        [JsonProperty("content")]
        public object Content { get; set; }

        public Notification()
        {
        }

        /// <summary>
        /// Only Content is set here; Id, CreatedOn, NotificationType and the rest keep their
        /// defaults until assigned.
        /// </summary>
        public Notification(object content) 
            : this()
        {
            Content = content;
        }

        /// <summary>
        /// Returns null when Content is null or of any other type, instead of throwing.
        /// </summary>
        public PaymentNotification AsPaymentNotification()
        {
            return Content as PaymentNotification;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // A null OrderId prints as an empty value after its label.
            sb.AppendFormat("Id: {0}, OrderId: {1}, CreatedOn: {2}, NotificationType: {3}, Message: {4}", Id, OrderId, CreatedOn, NotificationType, Message);
            sb.AppendLine();
            // UserData is formatted through its own ToString, which spans several lines.
            sb.AppendFormat("UserData: {0}", UserData);
            sb.AppendLine();

            // Without content the text ends after the user-data line; otherwise a Content: header
            // and the content's own text follow.
            if (Content == null)
            {
                return sb.ToString();
            }

            sb.AppendLine("Content:");
            sb.AppendLine(Content.ToString());

            return sb.ToString();
        }
    }
}
