// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. Sends requests to one host through HttpWebRequest: a non-2xx answer is returned
// (not thrown), a timeout throws TinyTimeoutException, a connection failure throws the WebException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using TinyClient.Response;

namespace TinyClient.Client
{
    public class HttpClient
    {
        private readonly string host;
        private readonly Uri hostUri;
        private readonly bool keepAlive;
        private readonly TimeSpan? requestTimeout;
        private readonly IContentEncoder[] decoders;
        private readonly Action<Exception> asyncExceptionHandler;
        private readonly Action<HttpClientRequest>[] requestMiddlewares;

        internal HttpClient(string host, bool keepAlive, TimeSpan? requestTimeout, IContentEncoder[] decoders,
            Action<Exception> asyncExceptionHandler, Action<HttpClientRequest>[] requestMiddlewares)
        {
            this.host = host;
            hostUri = new Uri(host);
            this.keepAlive = keepAlive;
            this.requestTimeout = requestTimeout;
            this.decoders = decoders;
            this.asyncExceptionHandler = asyncExceptionHandler;
            this.requestMiddlewares = requestMiddlewares;
        }

        public static HttpClientBuilder Create(string host) => new HttpClientBuilder(host);

        public IHttpResponse Send(HttpClientRequest request)
        {
            // middlewares work on a copy, so that resending the same request does not apply them twice
            var sending = request.GetCopyFor(request.Query);
            foreach (var middleware in requestMiddlewares)
            {
                middleware(sending);
            }

            var uri = sending.GetUri(host);
            var timeout = sending.Timeout ?? requestTimeout;
            var webRequest = (HttpWebRequest)WebRequest.Create(uri);
            webRequest.Method = sending.Method.Name;
            webRequest.KeepAlive = keepAlive;
            if (timeout.HasValue)
            {
                var ms = (int)Math.Min(int.MaxValue, Math.Max(1, timeout.Value.TotalMilliseconds));
                webRequest.Timeout = ms;
                webRequest.ReadWriteTimeout = ms;
            }
            if (decoders.Length > 0)
            {
                webRequest.Headers[HttpRequestHeader.AcceptEncoding] = string.Join(", ", decoders.Select(d => d.Name));
            }
            foreach (var header in sending.CustomHeaders)
            {
                SetHeader(webRequest, header.Key, header.Value);
            }

            try
            {
                if (sending.Content != null)
                {
                    var body = sending.Content.GetBytes(hostUri);
                    foreach (var encoder in sending.ContentEncoders)
                    {
                        body = encoder.Encode(body);
                    }
                    if (sending.ContentEncoders.Count > 0)
                    {
                        webRequest.Headers[HttpRequestHeader.ContentEncoding] = string.Join(", ", sending.ContentEncoders.Select(e => e.Name));
                    }
                    webRequest.ContentType = sending.Content.ContentType;
                    webRequest.ContentLength = body.Length;
                    using (var stream = webRequest.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                else if (sending.Method.Name != "GET" && sending.Method.Name != "HEAD")
                {
                    webRequest.ContentLength = 0;
                }

                using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    return ReadResponse(webResponse, uri);
                }
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.Timeout || e.InnerException is TimeoutException)
            {
                throw new TinyTimeoutException($"Request {sending.Method.Name} {uri} timed out (timeout: {timeout}).", e);
            }
            catch (IOException e) when (e.InnerException is WebException we && we.Status == WebExceptionStatus.Timeout)
            {
                throw new TinyTimeoutException($"Request {sending.Method.Name} {uri} timed out (timeout: {timeout}).", e);
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.ProtocolError && e.Response is HttpWebResponse errorResponse)
            {
                using (errorResponse)
                {
                    return ReadResponse(errorResponse, uri);
                }
            }
        }

        private IHttpResponse ReadResponse(HttpWebResponse webResponse, Uri uri)
        {
            var headers = webResponse.Headers.AllKeys
                .Select(key => new KeyValuePair<string, string>(key, webResponse.Headers[key]))
                .ToArray();

            byte[] body;
            var stream = webResponse.GetResponseStream();
            try
            {
                using (var buffer = new MemoryStream())
                {
                    stream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
            }
            finally
            {
                try
                {
                    stream.Dispose();
                }
                catch (Exception e)
                {
                    asyncExceptionHandler?.Invoke(e);
                }
            }

            var contentEncoding = webResponse.Headers[HttpResponseHeader.ContentEncoding];
            if (!string.IsNullOrEmpty(contentEncoding) && body.Length > 0)
            {
                foreach (var name in contentEncoding.Split(',').Select(n => n.Trim()).Reverse())
                {
                    var decoder = decoders.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (decoder != null) body = decoder.Decode(body);
                }
            }

            var content = GetEncoding(webResponse.ContentType).GetString(body);
            return new HttpResponse<string>(new ResponseInfo(uri, content, headers, webResponse.StatusCode), content);
        }

        private static Encoding GetEncoding(string contentType)
        {
            var charset = contentType?.Split(';').Skip(1)
                .Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2 && p[0].Trim().Equals("charset", StringComparison.OrdinalIgnoreCase))
                .Select(p => p[1].Trim().Trim('"'))
                .FirstOrDefault();
            if (charset == null) return Encoding.UTF8;
            try
            {
                return Encoding.GetEncoding(charset);
            }
            catch (ArgumentException)
            {
                return Encoding.UTF8;
            }
        }

        private static void SetHeader(HttpWebRequest request, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "accept": request.Accept = value; break;
                case "content-type": request.ContentType = value; break;
                case "user-agent": request.UserAgent = value; break;
                case "referer": request.Referer = value; break;
                case "host": request.Host = value; break;
                case "connection": request.KeepAlive = !string.Equals(value, "close", StringComparison.OrdinalIgnoreCase); break;
                default: request.Headers[name] = value; break;
            }
        }
    }

    public class HttpClientBuilder
    {
        private readonly string host;
        private bool keepAlive = true;
        private TimeSpan? requestTimeout;
        private readonly List<IContentEncoder> decoders = new List<IContentEncoder>();
        private Action<Exception> asyncExceptionHandler;
        private readonly List<Action<HttpClientRequest>> requestMiddlewares = new List<Action<HttpClientRequest>>();

        internal HttpClientBuilder(string host)
        {
            this.host = host ?? throw new ArgumentNullException(nameof(host));
        }

        public HttpClientBuilder WithKeepAlive(bool value)
        {
            keepAlive = value;
            return this;
        }

        /// <summary>Timeout of a request that does not set its own.</summary>
        public HttpClientBuilder WithRequestTimeout(TimeSpan timeout)
        {
            requestTimeout = timeout;
            return this;
        }

        /// <summary>Accepts and decodes response bodies in this content coding.</summary>
        public HttpClientBuilder WithCustomDecoder(IContentEncoder decoder)
        {
            decoders.Add(decoder);
            return this;
        }

        /// <summary>Receives exceptions that happen beside the request (closing the connection) and can't reach the caller.</summary>
        public HttpClientBuilder WithUnderlyingAsyncExceptionHandler(Action<Exception> handler)
        {
            asyncExceptionHandler = handler;
            return this;
        }

        /// <summary>Runs on every request before it is sent.</summary>
        public HttpClientBuilder WithRequestMiddleware(Action<HttpClientRequest> middleware)
        {
            requestMiddlewares.Add(middleware);
            return this;
        }

        public HttpClient Build() => new HttpClient(host, keepAlive, requestTimeout, decoders.ToArray(), asyncExceptionHandler, requestMiddlewares.ToArray());
    }
}
