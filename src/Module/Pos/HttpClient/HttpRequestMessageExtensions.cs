using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Module.Pos.HttpClient
{
    public static class HttpRequestMessageExtensions
    {
        private const string TimeoutProperty = "Module.Pos.HttpClient.Timeout";
        private const string SessionKeyNotNeedProperty = "Module.Pos.HttpClient.SessionKeyNotNeed";
        private const string AcceptEncodingHeader = "Accept-Encoding";

        public static TimeSpan? GetTimeout(this HttpRequestMessage request)
        {
            return request.Properties.TryGetValue(TimeoutProperty, out var value) ? value as TimeSpan? : null;
        }

        public static bool IsSessionKeyNotNeed(this HttpRequestMessage request)
        {
            return request.Properties.TryGetValue(SessionKeyNotNeedProperty, out var value) && value is bool notNeed && notNeed;
        }

        /// <summary>A copy of the request to send again (a sent request can't be); without Accept-Encoding.</summary>
        public static async Task<HttpRequestMessage> CloneWithoutAcceptEncodingHeader(this HttpRequestMessage request)
        {
            var clone = new HttpRequestMessage(request.Method, request.RequestUri) { Version = request.Version };

            foreach (var header in request.Headers.Where(h => !string.Equals(h.Key, AcceptEncodingHeader, StringComparison.OrdinalIgnoreCase)))
            {
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            foreach (var property in request.Properties)
            {
                clone.Properties[property.Key] = property.Value;
            }

            if (request.Content != null)
            {
                var stream = new MemoryStream();
                await request.Content.CopyToAsync(stream).ConfigureAwait(false);
                stream.Position = 0;
                clone.Content = new StreamContent(stream);
                foreach (var header in request.Content.Headers)
                {
                    clone.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            return clone;
        }
    }
}
