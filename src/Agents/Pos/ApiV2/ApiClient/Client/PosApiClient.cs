/*
 * Sends POS API calls over an HTTP client, either one at a time with the reply parsed from JSON,
 * or as a batch posted to the "batch" path as multipart content. Every call is converted by
 * ToHttpRequest and sent through SendWithRetries. That method passes MaxRetryCount to the
 * session-key client and turns a timeout into a RequestTimeout HTTP exception. Batch replies are
 * split into parts, and each failed part is turned into an exception by ThrowIfBad. The successful
 * bodies are stripped of a leading Content-Type line and returned in order, one per inner request.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Exceptions;
using Newtonsoft.Json;
using Pos.Api.v2.Contracts.ApiSender;
using TinyClient;
using TinyClient.Helpers;
using NLog;

namespace Agents.Pos.ApiV2.ApiClient.Client
{
    public interface IPosApiClient
    {
        TAnswer Send<TAnswer>(PosApiRequest request);
        TAnswer Send<TAnswer>(PosApiRequest request, TimeSpan timeout);
        string[] Send(IPosApiBatchRequest request);
        string[] Send(IPosApiBatchRequest request, TimeSpan timeout);
    }

    public class PosApiClient : IPosApiClient
    {
        private readonly IPosHttpClient client;
        private readonly string versionedUri;

        private readonly ILogger log;
        /// <summary>
        /// Read on every send and handed to SendWithSessionKey, so changing it affects later calls.
        /// </summary>
        public int MaxRetryCount { get; set; } = 3;

        public PosApiClient(IPosHttpClient client, string versionedUri)
        {
            log = LogManager.GetLogger(GetType().FullName);

            this.client = client;
            this.versionedUri = versionedUri;
        }

        /// <summary>
        /// Without a timeout argument, no timeout is set on the outer batch request.
        /// </summary>
        public string[] Send(IPosApiBatchRequest request) => SendInternal(null, request);
        public string[] Send(IPosApiBatchRequest request, TimeSpan timeout) => SendInternal(timeout, request);

        public TAnswer Send<TAnswer>(PosApiRequest request)
        {
            return SendWithRetries(ToHttpRequest(request)).GetJsonObject<TAnswer>();
        }

        /// <summary>
        /// The timeout is set on the request before sending; SendWithRetries also uses it to log
        /// sends that overrun it by more than one second.
        /// </summary>
        public TAnswer Send<TAnswer>(PosApiRequest request, TimeSpan timeout)
        {
            var httpRequest = ToHttpRequest(request);
            httpRequest.SetTimeout(timeout);
            return SendWithRetries(httpRequest).GetJsonObject<TAnswer>();
        }

        private string[] SendInternal(TimeSpan? timeout, IPosApiBatchRequest request)
        {
            // Each inner request becomes its own part, in array order, which is the order replies
            // are read back.
            var mainRequest = HttpClientRequest.Create(HttpMethod.Post, UriHelper.Combine(versionedUri, "batch"))
                .SetMultipartContent(request.Requests.Select(ToHttpRequest).ToArray());
            if (timeout.HasValue)
            {
                mainRequest.SetTimeout(timeout.Value);
            }

            // Batch headers go on the outer request only, not on the parts.
            foreach (var header in request.Headers)
            {
                mainRequest.AddCustomHeader(header.Key, header.Value);
            }

            var sw = Stopwatch.StartNew();
            var response = SendWithRetries(mainRequest);
            sw.Stop();

            log.Debug($"Batch {mainRequest} processed at {sw.ElapsedMilliseconds} ms with result {response.StatusCode}.");

            var subResponses = response.GetMultipartResponse();

            // Every part is checked before any content is read, so the first failing part throws
            // and no partial result is returned.
            foreach (var subResponse in subResponses)
            {
                ThrowIfBad(subResponse);
            }

            // Only parts typed as string responses are kept; any other part drops out here and is
            // caught by the length check below.
            var rawResults = subResponses.OfType<HttpResponse<string>>().Select(s => UnwrapJsonSubResponse(s.Content)).ToArray();

            // bad things may happen which can corrupt our batch answers from PosApi.
            // if we do not process this situation properly - caller will receieve completely broken logic.
            // to prevent this from happening throw InvalidDataException
            if (rawResults.Length != request.Requests.Length)
            {
                // Example: three inner requests but only two string parts throw here instead of
                // shifting answers onto the wrong sources.
                throw new InvalidDataException("Invalid subcontent format");
            }

            return rawResults;
        }

        /// <summary>
        /// A body starting with a Content-Type line has that line dropped along with all line
        /// breaks; null passes through as null.
        /// </summary>
        private string UnwrapJsonSubResponse(string message)
        {
            if (message == null)
            {
                return null;
            }

            const string prefix = "Content-Type";
            // Bodies without the prefix are returned unchanged, line breaks included.
            if (!message.StartsWith(prefix))
            {
                return message;
            }

            // skipping header
            var index = message.IndexOf('\n');
            // A header line with nothing after it yields an empty string, which AnswerSource maps
            // to its default.
            if (message.Length == index + 1)
            {
                return string.Empty;
            }

            // Example: "Content-Type: application/json\r\n{"a":1}\r\n" becomes {"a":1}.
            return message.Substring(index + 1)
                .Replace("\n", "").Replace("\r", "");
        }

        /// <summary>
        /// Success passes; otherwise the body is read as a JSON error to build the message and
        /// choose the exception type.
        /// </summary>
        private void ThrowIfBad(IHttpResponse response)
        {
            if (response.IsSuccessStatusCode())
            {
                return;
            }

            var content = UnwrapJsonSubResponse(response.GetStringContentOrNull());
            // No body means no error object, and the message falls back to the status code.
            var error = content == null ? null : JsonHelper.Deserialize<JsonError>(content);

            // Non-empty parts are joined with ": ". For example, message "Not found" and type "x"
            // with no description give "Not found: x".
            var errorMessage = error == null
                ? null
                : string.Join(": ", new[] { error.Message, error.Description, error.ErrorType }.Where(s => !string.IsNullOrEmpty(s)));
            var exceptionMessage = string.IsNullOrEmpty(errorMessage) ? response.StatusCode.ToString() : errorMessage;

            // 403 is logged at Info, not Error, and throws the generic exception even when the
            // body is a business error.
            if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                // Need to update context
                log.Info($"Need to update the client session. Status code: {response.StatusCode} Reason:{errorMessage}");
                throw new TinyHttpException(response, exceptionMessage);
            }

            log.Error($"HttpError. Status code: {response.StatusCode} Reason:{errorMessage}");

            if (error == null)
            {
                throw new TinyHttpException(response, exceptionMessage);
            }

            // Only this exact ErrorType yields ServerBusinessHttpException carrying the parsed
            // error; every other case throws TinyHttpException.
            if (error.ErrorType == "bussiness")
            {
                throw new ServerBusinessHttpException(response, error);
            }

            throw new TinyHttpException(response, exceptionMessage);
        }

        /// <summary>
        /// Combines the method name, the query appended to versionedUri, each query parameter, and
        /// the body when present.
        /// </summary>
        private HttpClientRequest ToHttpRequest(PosApiRequest request)
        {
            var httpRequest = HttpClientRequest.Create(
                new HttpMethod(request.Method),
                UriHelper.Combine(versionedUri, request.Query)
            );
            foreach (var param in request.QueryParams)
            {
                httpRequest.AddUriParam(param.Key, param.Value);
            }

            // Content already holds a JSON string, so it is sent as is without serializing again.
            if (request.Content != null)
            {
                httpRequest.SetContent(JsonContent.CreateForJsonString(request.Content));
            }

            return httpRequest;
        }

        private IHttpResponse SendWithRetries(HttpClientRequest request)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                // Retrying is left to the HTTP client; this method only passes the count.
                return client.SendWithSessionKey(request, MaxRetryCount);
            }
            catch (TinyTimeoutException)
            {
                // A client-side timeout becomes an HTTP exception with status RequestTimeout, so
                // callers handle it like any other HTTP failure.
                throw TinyHelper.CreateTinyHttpException(HttpStatusCode.RequestTimeout);
            }
            finally
            {
                sw.Stop();
                // Runs on success and failure alike and only logs, allowing one second of slack
                // over the set timeout.
                if (request.Timeout.HasValue && sw.Elapsed > request.Timeout.Value.Add(TimeSpan.FromSeconds(1)))
                {
                    log.Error($"SendWithRetries timeout excess. Expected: {request.Timeout} but was: {sw.Elapsed}");
                }
            }
        }
    }
}
