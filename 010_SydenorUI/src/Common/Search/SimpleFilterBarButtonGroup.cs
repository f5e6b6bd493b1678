/*
 * A fixed set of tag buttons taken from a FilterTagGroup. They are created on the first update and
 * reused afterwards. Each update syncs their visibility and selection to the filter's selected
 * tags.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Search;

namespace Sydenor.UI.Common.Search
{
    public class SimpleFilterBarButtonGroup : FilterBarButtonGroup
    {
        private readonly FilterTag[] filterButtonDefs;
        private List<SearchFilterButtonView> buttons;

        public SimpleFilterBarButtonGroup(FilterTagGroup group)
        {
            Slug = group.Slug;
            filterButtonDefs = group.Tags.ToArray();
        }
        
        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            // Created lazily, so ButtonParent must already be set at the first update.
            if (buttons == null)
            {
                buttons = new List<SearchFilterButtonView>();
                foreach (var tag in filterButtonDefs)
                {
                    buttons.Add(AddButton(
                        $"{Slug}-{tag.Slug}",
                        tag.Name,
                        null,
                        tag.Slug
                        ));
                }
            }

            foreach (var button in buttons)
            {
                // Being a member of SelectedTags decides both selection and, in checked-only mode,
                // visibility.
                var isTagFilterred = filterState.SelectedTags.Contains(button.FilterTag);
                // For example, in checked-only mode an unselected tag is hidden; otherwise every
                // tag is visible. The non-short-circuit `|` gives the same result as `||` here.
                button.Active = !showOnlyCheckedTags | isTagFilterred;
                // Uses ForceSetButton so that syncing state does not count as a user toggle.
                ForceSetButton(isTagFilterred, button);
            }
        }
        
        public override IReadOnlyList<SearchFilterButtonView> Buttons => buttons.Where(x => x.Active).ToList();
    }
}
