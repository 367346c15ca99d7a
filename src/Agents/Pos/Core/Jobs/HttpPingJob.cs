/*
 * Periodic job that sends a ping request through the HTTP client and reports failures without
 * repeating the same error text.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Exceptions;
using Agents.Pos.ApiClientBase;
using Agents.TinyWorker;
using TinyClient;
using ExceptionHelper = Agents.Pos.ApiV2.ApiClient.Exceptions.ExceptionHelper;


namespace Agents.Pos.Core.Jobs
{
    public class HttpPingJob : IJob
    {
        private readonly IPosHttpClient client;
        private readonly HttpClientRequest standartPingRequest;
        /// <summary>
        /// Holds the error text of the last failed ping. It is not cleared after a success, so the
        /// same error after a recovery still gets the short message.
        /// </summary>
        private string lastPingErrormessage;


        public HttpPingJob(IPosHttpClient client, HttpClientRequest pingRequest)
        {
            this.client = client;
            standartPingRequest = pingRequest;
        }

        public JobResult Do()
        {
            try
            {
                // Each run sends a copy built from the stored request and its own query, not the
                // stored request itself.
                var requestWithUid = standartPingRequest.GetCopyFor(standartPingRequest.Query);
                client.Send(requestWithUid);
                return JobResult.Nothing;
            }
            catch (Exception e)
            {
                // For example, two identical timeouts in a row report the full text first and then
                // "Ping failed again". A different error is reported in full and becomes the new
                // last message.
                var errorString = ExceptionHelper.GetErrorString(e);
                if (errorString != lastPingErrormessage)
                {
                    lastPingErrormessage = errorString;
                    return JobResult.Error("Ping failed because of " + errorString);
                }
                return JobResult.Error("Ping failed again");
            }
        }
    }
}
