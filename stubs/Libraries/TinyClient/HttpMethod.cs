// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. HTTP method of a request.
namespace TinyClient
{
    public sealed class HttpMethod
    {
        public static readonly HttpMethod Get = new HttpMethod("GET");
        public static readonly HttpMethod Post = new HttpMethod("POST");

        public HttpMethod(string name)
        {
            Name = name.ToUpperInvariant();
        }

        public string Name { get; }
    }
}
