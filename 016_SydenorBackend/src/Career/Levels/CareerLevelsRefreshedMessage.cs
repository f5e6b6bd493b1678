/*
 * Message payload carrying a flat list of career sub-levels, kept by reference in a readonly
 * field.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Career.Levels
{
    public class CareerLevelsRefreshedMessage
    {
        public readonly List<CareerLevelData> Levels;

        public CareerLevelsRefreshedMessage(List<CareerLevelData> levels)
        {
            this.Levels = levels;
        }
    }
}
