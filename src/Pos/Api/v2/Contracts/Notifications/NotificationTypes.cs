namespace Pos.Api.v2.Contracts.Notifications
{
    /// <summary>
    /// Values for Notification.NotificationType. The negative value marks the cancellation of an
    /// earlier transaction.
    /// </summary>
    public static class NotificationTypes
    {
        public const int Payment = 1;

        
        /// <summary>
        /// Отмена ранее отправленной транзакции.
        /// </summary>
        public const int CancelPayment = -1;

        /// <summary>
        /// Проверить является ли нотификация как сообщение об отмене ранее отправленной транзакции.
        /// </summary>
        /// <param name="notification">Отправленное сообщение.</param>
        /// <returns>True - отмена.</returns>
        public static bool IsCancellingNotification(this Notification notification)
        {
            // Only the exact CancelPayment value counts. Throws NullReferenceException on a null
            // notification.
            return notification.NotificationType == CancelPayment;
        }
    }
}
