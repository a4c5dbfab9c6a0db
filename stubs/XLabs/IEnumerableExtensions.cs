// Stand-in for XLabs.Core's IEnumerableExtensions.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace XLabs
{
    public static class IEnumerableExtensions
    {
        /// <summary>A read-only copy, so the source may change while the copy is enumerated.</summary>
        public static ReadOnlyCollection<T> ToReadOnlyCollection<T>(this IEnumerable<T> source)
        {
            return new ReadOnlyCollection<T>(source.ToList());
        }
    }
}
