/*
 * Models search tags and groups of them. Two factories convert different BFF contract shapes into
 * the same group type, copying slug, name and icon for each tag.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Route.Model;

namespace Sydenor.Backend.Search
{
    public readonly struct SearchTag
    {
        /// <summary>
        /// Takes the slug first and then the name, while the fields are declared name first. The
        /// factories pass their arguments in the constructor's order.
        /// </summary>
        public SearchTag(string slug, string name, string iconUrl)
        {
            this.Slug = slug;
            this.Name = name;
            this.IconUrl = iconUrl;
        }

        public readonly string Name;
        public readonly string Slug;
        public readonly string IconUrl;
    }
    
    public sealed class SearchTagGroup
    {
        public SearchTagGroup(string name, string slug, IReadOnlyList<SearchTag> tags)
        {
            this.Name = name;
            this.Slug = slug;
            this.Tags = tags;
        }

        public string Name { get; }
        public string Slug { get; }
        public IReadOnlyList<SearchTag> Tags { get; }

        /// <summary>
        /// A null Tags on the route group makes Select throw. FromTagsContract substitutes an empty
        /// list instead.
        /// </summary>
        public static SearchTagGroup FromRouteTagGroup(RouteTagGroupData routeGroup)
        {
            return new SearchTagGroup(
                routeGroup.Name,
                routeGroup.Slug,
                routeGroup.Tags.Select(x => new SearchTag(x.Slug, x.Name, x.IconUrl)).ToList()
            );
        }

        /// <summary>
        /// A group with null Tags gets an empty tag list, so the result's Tags is never null.
        /// </summary>
        public static SearchTagGroup FromTagsContract(TagsContractData group)
        {
            return new SearchTagGroup(
                group.Name,
                group.Slug,
                 group.Tags?.Select(x => new SearchTag(x.Slug, x.Name, x.IconUrl)).ToList() ?? new List<SearchTag>()
            );
        }
    }
}
