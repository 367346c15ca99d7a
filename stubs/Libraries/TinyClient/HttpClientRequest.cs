// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. A request relative to the client's host: method, query (path), uri params,
// custom headers, body, body encoders and an optional timeout that overrides the client's.
using System;
using System.Collections.Generic;
using System.Linq;
using TinyClient.Helpers;

namespace TinyClient
{
    public class HttpClientRequest
    {
        private readonly List<KeyValuePair<string, string>> uriParams = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> customHeaders = new List<KeyValuePair<string, string>>();
        private readonly List<IContentEncoder> contentEncoders = new List<IContentEncoder>();

        private HttpClientRequest(HttpMethod method, string query)
        {
            Method = method ?? throw new ArgumentNullException(nameof(method));
            Query = query ?? string.Empty;
        }

        public static HttpClientRequest Create(HttpMethod method, string query) => new HttpClientRequest(method, query);

        public static HttpClientRequest CreateGet(string query) => Create(HttpMethod.Get, query);

        public static HttpClientRequest CreatePost(string query) => Create(HttpMethod.Post, query);

        public HttpMethod Method { get; }

        public string Query { get; }

        public TimeSpan? Timeout { get; private set; }

        public IContent Content { get; private set; }

        public IReadOnlyList<KeyValuePair<string, string>> CustomHeaders => customHeaders;

        internal IReadOnlyList<IContentEncoder> ContentEncoders => contentEncoders;

        /// <summary>The query with its uri params: what is appended to the client's host.</summary>
        public string QueryAbsolutePath
        {
            get
            {
                if (uriParams.Count == 0) return Query;
                var parameters = string.Join("&", uriParams.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
                return Query + (Query.Contains("?") ? "&" : "?") + parameters;
            }
        }

        public HttpClientRequest AddUriParam(string name, string value)
        {
            uriParams.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        public HttpClientRequest SetTimeout(TimeSpan timeout)
        {
            Timeout = timeout;
            return this;
        }

        public HttpClientRequest SetContent(IContent content)
        {
            Content = content;
            return this;
        }

        /// <summary>Makes the body a multipart/mixed batch: one application/http part per sub-request.</summary>
        public HttpClientRequest SetMultipartContent(params HttpClientRequest[] requests)
        {
            Content = new MultipartMixedContent(requests);
            return this;
        }

        /// <summary>Sets a header; a header of the same name (case-insensitive) is replaced.</summary>
        public HttpClientRequest AddCustomHeader(string name, string value)
        {
            customHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            customHeaders.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        /// <summary>Encodes the body with the encoder when sent (and names it in Content-Encoding).</summary>
        public HttpClientRequest AddContentEncoder(IContentEncoder encoder)
        {
            if (!contentEncoders.Contains(encoder)) contentEncoders.Add(encoder);
            return this;
        }

        /// <summary>A new request with the same method, params, headers, body, encoders and timeout for another query.</summary>
        public HttpClientRequest GetCopyFor(string query)
        {
            var copy = new HttpClientRequest(Method, query)
            {
                Timeout = Timeout,
                Content = Content
            };
            copy.uriParams.AddRange(uriParams);
            copy.customHeaders.AddRange(customHeaders);
            copy.contentEncoders.AddRange(contentEncoders);
            return copy;
        }

        internal Uri GetUri(string host) => new Uri(UriHelper.Combine(host, QueryAbsolutePath));

        public override string ToString() => Method.Name + " " + QueryAbsolutePath;
    }
}
