// Replacement for the ReadOnlyCollectionsExtensions library (not served by any registry), written from the project's
// calls: only the extension methods it uses. As* wrap a list without copying it; To* take a copy.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ReadOnlyCollectionsExtensions
{
    public static class ReadOnlyExtensions
    {
        public static IReadOnlyList<T> AsReadOnlyList<T>(this IList<T> source) => new ReadOnlyCollection<T>(source);

        public static IReadOnlyCollection<T> AsReadOnlyCollection<T>(this IEnumerable<T> source) =>
            new ReadOnlyCollection<T>(source as IList<T> ?? source.ToList());

        public static IReadOnlyList<T> ToReadOnlyList<T>(this IEnumerable<T> source) => new ReadOnlyCollection<T>(source.ToList());
    }
}
