namespace Agents.Pos.Common
{
    using System.Collections.Generic;

    public static class EnumerableExtensions
    {
        public static string JoinToString<T>(this IEnumerable<T> items, string separator)
        {
            return string.Join(separator, items);
        }
    }
}
