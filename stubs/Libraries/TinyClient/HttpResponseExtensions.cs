// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. Reading a response: status checks, body as text / JSON, batch sub-responses.
using TinyClient.Helpers;

namespace TinyClient
{
    public static class HttpResponseExtensions
    {
        public static bool Is2xx(this IHttpResponse response)
        {
            var code = (int)response.StatusCode;
            return code >= 200 && code <= 299;
        }

        public static bool IsSuccessStatusCode(this IHttpResponse response) => response.Is2xx();

        /// <summary>Throws <see cref="TinyHttpException"/> unless the status is 2xx; returns the response.</summary>
        public static IHttpResponse ThrowIfNot2xx(this IHttpResponse response)
        {
            if (!response.Is2xx()) throw new TinyHttpException(response);
            return response;
        }

        public static string GetStringContentOrNull(this IHttpResponse response)
        {
            var content = response is HttpResponse<string> text ? text.Content : response.Info?.Content;
            return string.IsNullOrEmpty(content) ? null : content;
        }

        /// <summary>The body deserialized from JSON; default(T) when there is no body.</summary>
        public static T GetJsonObject<T>(this IHttpResponse response)
        {
            var content = response.GetStringContentOrNull();
            return content == null ? default(T) : JsonHelper.Deserialize<T>(content);
        }

        /// <summary>The parts of a multipart/mixed answer, each an HttpResponse&lt;string&gt;, in order.</summary>
        public static IHttpResponse[] GetMultipartResponse(this IHttpResponse response) => MultipartMixedReader.Read(response);
    }
}
