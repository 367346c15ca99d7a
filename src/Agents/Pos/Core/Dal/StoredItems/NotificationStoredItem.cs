using System;

#nullable disable

namespace Agents.Pos.Core.Dal.StoredItems
{
    /// <summary>
    /// Notification row with a string key. The notification type is held as a plain int. Linked to
    /// an order by OrderId.
    /// </summary>
    public class NotificationStoredItem
    {
        public string Id { get; set; }
        public string OrderId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string UserData { get; set; }
        public int NotificationType { get; set; }
        public string Message { get; set; }
        public string Content { get; set; }
    }
}
