// Stand-in for the collection helpers of Unity.VisualScripting (the engine's visual scripting
// package) that the code calls.
using System.Collections.Generic;

namespace Unity.VisualScripting
{
    public static class CollectionExtensions
    {
        // Adds every item to the set; items already in it stay once.
        public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
        {
            foreach (T item in items)
                set.Add(item);
        }
    }
}
