/*
 * Builds the country filter button for club search from a SocialSearchFilter: at most one button,
 * for the chosen country. It is marked selected and copied into PossibleButtons. Any other filter
 * data type throws ArgumentException.
 */
using System;
using System.Linq;
using Sydenor.Backend.Search;
using Sydenor.Backend.Social.Search.Model;
using Sydenor.UI.Common;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
	public class ClubCountrySearchFilterGroup : SearchFilterGroup
	{
		public ClubCountrySearchFilterGroup()
		{
			Slug = "country";
		}

		public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
		{
			if (filterState is SocialSearchFilter localFilterState)
			{
				UpdateButtons(localFilterState, showOnlyCheckedTags);
			}
			else
			{
				throw new ArgumentException("Social specific filter group must be set by SocialSearchFilter");
			}
		}
	
		public void UpdateButtons(SocialSearchFilter filterState, bool showOnlyCheckedTags)
		{
			// The lists are rebuilt from scratch on each call, so a null country leaves both of
			// them empty.
			Buttons.Clear();
			PossibleButtons?.Clear();

			if (filterState.Country != null)
			{
				AddButton($"country", filterState.Country.Translate(), "country",
					filterState.Country.CreateSprite());
			}
			
			Buttons.ForEach(x => x.Selected = true);
			PossibleButtons = Buttons.ToList();
		}
	}
}
