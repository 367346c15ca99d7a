/*
 * Fetches guest synchronization data over HTTP. It has one endpoint for large guest records and
 * one for small ones, both addressed by epoch and revision under a fixed path appended to the
 * offline API root.
 */
using Agents.Pos.ApiClientBase;
using Agents.Pos.Offliner.DataContracts;
using TinyClient;

namespace Agents.Pos.Offliner.ApiClient
{
    public class GuestSyncApiClient : ISyncronizationContract<LargeGuestContract>,
        ISyncronizationContract<SmallGuestContract>,
        IOfflineSyncApi
    {
        private const string ApiUri = "/api/pos/sync/guests/v1";

        /// <summary>
        /// The client's base address is the given offline API root followed by ApiUri, so each
        /// request path below is relative to it.
        /// </summary>
        public static GuestSyncApiClient Create(ISessionKeyHolder sessionKeyHolder, string offlineApiUri, HttpClientSetup setup)
        {
            return new GuestSyncApiClient(
                PosHttpClient.Create(
                    sessionKeyHolder,
                    offlineApiUri + ApiUri,
                    setup,
                    false,
                    "Offliner")
            );
        }

        private readonly IPosHttpClient client;

        public GuestSyncApiClient(IPosHttpClient client)
        {
            this.client = client;
        }

        /// <summary>
        /// Because these are explicit implementations, callers choose large or small data by the
        /// interface type they hold; epoch 5 and revision 12 request epoch/5/large/12.
        /// </summary>
        SyncResponseContract<LargeGuestContract> ISyncronizationContract<LargeGuestContract>.Syncronize(long epoch, long revision)
        {
            var request = HttpClientRequest.CreateGet($"epoch/{epoch}/large/{revision}");
            return client.SendWithSessionKey(request, 3).GetJsonObject<LargeSyncResponseContract>();
        }

        SyncResponseContract<SmallGuestContract> ISyncronizationContract<SmallGuestContract>.Syncronize(long epoch, long revision)
        {
            var request = HttpClientRequest.CreateGet($"epoch/{epoch}/small/{revision}");
            return client.SendWithSessionKey(request, 3).GetJsonObject<SmallSyncResponseContract>();
        }
    }
}
