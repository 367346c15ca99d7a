/*
 * Tops up the local promocode pool. When the pool holds fewer codes than the configured size, the
 * job asks the server to reserve codes for this client and loads the reply into the pool.
 */
using System;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient;
using Agents.Pos.ApiV2.ApiClient.Client;
using Agents.Pos.Core.ValueObjects;
using Agents.TinyWorker;
using Pos.Api.v2.Contracts;


namespace Agents.Pos.Core.Jobs
{
    public class ReservePromocodeJob : IJob
    {
        private readonly PosApiClient client;
        private readonly PromocodePool pool;
        private readonly int promocodesPoolSize;
        private readonly Guid clientId;

        public ReservePromocodeJob(PosApiClient client, PromocodePool pool, Guid clientId, int promocodesPoolSize)
        {
            this.client = client;
            this.pool = pool;
            this.clientId = clientId;
            this.promocodesPoolSize = promocodesPoolSize;
        }
        
        public JobResult Do()
        {
            // Sends nothing while the pool is at or above its target; for example, a target of 10
            // with 10 codes returns Nothing.
            if (pool.ActualPoolSize >= promocodesPoolSize) return JobResult.Nothing;
            // Asks for the full configured size rather than the shortfall, and passes the pool's
            // PromocodeRemainToLive value.
            var response = client.Send<ReservePromocodesResult>(Requests.GetReservePromocodes(clientId, promocodesPoolSize, pool.PromocodeRemainToLive));
            if (response.Promocodes.Length == 0)
                return JobResult.Info($"No promocode received");
            // Converts each returned code and its expiry into a ReservedPromocode and hands the
            // whole batch to the pool.
            pool.Update(response.Promocodes.Select(p => new ValueObjects.ReservedPromocode(new Promocode(p.Promocode), p.WhenExpireUtc)).ToArray());
            // Min and Max never see an empty sequence here, because an empty reply has already
            // returned.
            return JobResult.Info($"Promocode received. count:{response.Promocodes.Length} expired range: {response.Promocodes.Min(pc => pc.WhenExpireUtc)} - {response.Promocodes.Max(pc => pc.WhenExpireUtc)}");
        }
    }
}
