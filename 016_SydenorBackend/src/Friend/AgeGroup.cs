/*
 * Formats an age as a display bucket: a localized under-19 text, an open "89+" label, or a numeric
 * range.
 */
using Sydenor.Backend.Translation;

namespace Sydenor.Backend.Friend
{
    public class AgeGroup
    {
        private const int MinimumAge = 19;
        private const int MaximumAge = 89;

        private readonly int age;

        public AgeGroup(int age)
        {
            this.age = age;
        }
        public override string ToString()
        {
            if (age < MinimumAge)
            {
                return I18n.Get("AgeGroupLessThan", MinimumAge);
            }
            if (age > MaximumAge)
            {
                return $"{MaximumAge}+";
            }
            // Ages 19 to 34 share one band, "19-34"; above that, integer division snaps to
            // five-year steps from 35, so 47 gives (12/5)*5+35 = 45, shown as "45-49", and 89
            // gives "85-89".
            var lowerBound = age <= MinimumAge + 15 ? MinimumAge : (age - 35) / 5 * 5 + 35;
            var higherBound = lowerBound == MinimumAge ? MinimumAge + 15 : lowerBound + 4 ;
            return $"{lowerBound}-{higherBound}";
        }
    }
}
