/*
 * A named group of FilterTag items built from route or workout tag group data. The private
 * constructor sets Name and Slug, and each public constructor converts the source tags one by one,
 * in their original order.
 */
using System.Linq;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.UI.Common.Search
{
    public class FilterTagGroup
    {
        public string Name { get; }
        public string Slug { get; }
        public FilterTag[] Tags { get; }

        private FilterTagGroup(string name, string slug)
        {
            Name = name;
            Slug = slug;
        }

        public FilterTagGroup(RouteTagGroupData data)
            : this(data.Name, data.Slug)
        {
            Tags = data.Tags
                .Select(tag => new FilterTag(tag))
                .ToArray();
        }

        public FilterTagGroup(WorkoutTagGroup data)
            : this(data.Name, data.Slug)
        {
            Tags = data.Tags
                .Select(tag => new FilterTag(tag))
                .ToArray();
        }
    }
}
