/*
 * Fetches notifications synchronously. GetNotifications builds the request with
 * Requests.GetGetNotificationsRequest, passes it to the injected IPosApiClient and returns the
 * NotificationsResult that Send yields.
 */
namespace Agents.Pos.ApiV2.ApiClient
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Client;

    using JetBrains.Annotations;

    using global::Pos.Api.v2.Contracts.Notifications;

    public class NotificationsApi : INotificationsApi
    {
        /// <summary>
        /// The client reference is this class's only state and is set once by the constructor.
        /// </summary>
        [NotNull]
        private readonly IPosApiClient client;

        #region Constructors and Destructors

        public NotificationsApi([NotNull] IPosApiClient client)
        {
            this.client = client;
        }

        #endregion

        #region Public methods

        public NotificationsResult GetNotifications(DateTime lastCheckTime)
        {
            // lastCheckTime becomes the "from" URI parameter of the obsolete/notifications
            // request.
            PosApiRequest request = Requests.GetGetNotificationsRequest(lastCheckTime);
            NotificationsResult result = this.client.Send<NotificationsResult>(request);
            return result;
        }

        #endregion
    }
}
