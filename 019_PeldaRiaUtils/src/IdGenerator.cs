using System.Collections.Generic;
using System.Linq;

namespace PeldaRia.Utils
{
    public static class IdGenerator
    {
        /// <summary>
        /// An id that none of the given ids equals: one above the highest, or 0 when there are none.
        /// </summary>
        public static int GenerateId(IEnumerable<int> existingIds)
        {
            return existingIds.Any() ? existingIds.Max() + 1 : 0;
        }
    }
}
