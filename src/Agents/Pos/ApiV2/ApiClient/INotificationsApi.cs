/*
 * Declares one call that fetches notifications starting from a given time.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Client;
using TinyClient;
using Pos.Api.v2.Contracts.Notifications;

namespace Agents.Pos.ApiV2.ApiClient
{
    public interface INotificationsApi
    {
        NotificationsResult GetNotifications(DateTime from);
    }
}
