// Stand-in for Unity.VisualScripting.LinqUtility (the engine's visual scripting package): the
// sequence helpers that the code calls.
using System.Collections.Generic;
using System.Linq;

namespace Unity.VisualScripting
{
    public static class LinqUtility
    {
        // The items that are not null references.
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> enumerable) => enumerable.Where(item => item != null);
    }
}
