// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. Joins URI parts with exactly one '/' between them.
namespace TinyClient.Helpers
{
    public static class UriHelper
    {
        public static string Combine(string left, string right)
        {
            if (string.IsNullOrEmpty(right)) return left ?? string.Empty;
            if (string.IsNullOrEmpty(left)) return right;
            return left.TrimEnd('/') + "/" + right.TrimStart('/');
        }
    }
}
