/*
 * Orders career sub-levels by ascending experience threshold, placing null before any level and
 * treating the same reference as equal.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Career.Levels
{
    public class CareerLevelComparer :IComparer<CareerLevelData>
    {
        public int Compare(CareerLevelData x, CareerLevelData y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            // Only Experience is compared: 100 vs 250 returns -1, and 250 vs 250 falls through to
            // 0 whatever the ids or titles.
            if (x.Experience != y.Experience)
            {
                return x.Experience <= y.Experience ? -1 : 1;
            }

            return 0;
        }
    }
}
