/*
 * Wraps an array of single requests into one batch request and copies onto it the headers returned
 * by a callback at creation time.
 */
using System;
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Client;

namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    public class BatchRequestFactory
    {
        /// <summary>
        /// Invoked on every CreateRequest; a null callback or a null result gives an empty header
        /// set.
        /// </summary>
        private readonly Func<RequestHeaders> headersLocator;

        public BatchRequestFactory(Func<RequestHeaders> headersLocator)
        {
            this.headersLocator = headersLocator;
        }

        public IPosApiBatchRequest CreateRequest(PosApiRequest[] subRequests)
        {
            // multipart content включает в себя Http Header-ы. Полезная нагрузка: список запросов
            var headers = headersLocator?.Invoke() ?? new RequestHeaders();

            var request = new PosApiBatchRequest(subRequests);
            foreach (var h in headers)
            {
                request.AddHeader(h.Key, h.Value);
            }

            return request;
        }
    }
}
