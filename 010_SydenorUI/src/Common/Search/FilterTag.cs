/*
 * A name and slug pair built from either a workout tag or a route tag, so filter bars can handle
 * both kinds of tag the same way.
 */
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.UI.Common.Search
{
    public class FilterTag
    {
        public string Name { get; }
        public string Slug { get; }

        protected FilterTag(string name, string slug)
        {
            Name = name;
            Slug = slug;
        }

        public FilterTag(WorkoutTag tag) 
            : this(tag.Name, tag.Slug)
        { }
        
        public FilterTag(RouteTagData container) 
            : this(container.Name, container.Slug)
        { }
    }
}
