/*
 * Batchable counterpart of NotificationsApi.GetNotifications. It declares a NotificationsResult
 * result and builds the same request.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using global::Pos.Api.v2.Contracts.Notifications;

    public class GetNotificationsSubRequest : ISubRequest<NotificationsResult>
    {
        private readonly DateTime from;

        #region Constructors and Destructors

        public GetNotificationsSubRequest(DateTime from)
        {
            this.from = from;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored. The stored moment becomes the "from" URI parameter.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetGetNotificationsRequest(this.from);
        }

        #endregion
    }
}
