/*
 * Supplies the single "enhanced" search tag, either as its own one-tag group or merged into an
 * existing list of tag groups. AddToGroups adds the tag at the front of the first group that holds
 * a tag whose slug starts with "favourites" (ignoring case). If no group matches, it prepends a
 * new enhanced group instead. Null or empty input is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.UIToolkit.Search.RouteSearch
{
    public static class EnhancedRoutesTag
    {
        public const string Slug = "enhanced";

        /// <summary>
        /// Read through I18n on every access, so the label follows the current translation.
        /// </summary>
        private static string Name => I18n.Get("EnhancedTag");

        public static SearchTagGroup AsGroup()
        {
            return new SearchTagGroup(Name, Slug, new List<SearchTag>{new SearchTag(Slug, Name, null)});
        }

        public static IReadOnlyList<SearchTagGroup> AddToGroups(IReadOnlyList<SearchTagGroup> groups)
        {
            if (groups == null || groups.Count == 0)
            {
                return groups;
            }

            var target = groups.FirstOrDefault(x => x.Tags.Any(IsFavourites));
            if (target != null)
            {
                // Only the first matching group is rebuilt with the tag; every other group is
                // passed through as the same instance.
                return groups.Select(x => x == target ? WithTag(x) : x).ToList();
            }

            return groups.Prepend(AsGroup()).ToList();
        }
        
        private static SearchTagGroup WithTag(SearchTagGroup group)
        {
            return new SearchTagGroup(group.Name, group.Slug, group.Tags.Prepend(new SearchTag(Slug, Name, null)).ToList());
        }
        
        private static bool IsFavourites(SearchTag tag)
        {
            return tag.Slug != null && tag.Slug.StartsWith("favourites", StringComparison.OrdinalIgnoreCase);
        }
    }
}
