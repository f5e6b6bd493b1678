/*
 * Maintains the author filter group: two fixed buttons for friends and for the current user, plus
 * one AuthorFilterButton per author id in the filter state. UpdateButtons dispatches on the
 * concrete state type, route or event. Each typed overload rebuilds the buttons the same way and
 * only reads different properties. After a rebuild every button is marked selected, and
 * PossibleButtons is rebuilt from the fixed buttons followed by the current buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Event.Search.Model;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class AuthorSearchFilterGroup : SearchFilterGroup
    {
        // Buttons
        private readonly SearchFilterButton buttonFriends;
        private readonly SearchFilterButton buttonMe;

        private readonly IUserProfileManager userProfileManager;
        /// <summary>
        /// Holds the friends and me buttons; they are placed first in PossibleButtons on every
        /// rebuild.
        /// </summary>
        private List<SearchFilterButton> fixedButtons;

        public AuthorSearchFilterGroup() : base()
        {
            userProfileManager = IoC.Get<IUserProfileManager>();

            Slug = "authors";
            buttonFriends = AddButton("friends-author", I18n.Get("SearchFilterAuthorFriends"), "friends-author", "Images/Design3/icon-user-star");
            buttonFriends.Selected = true;

            buttonMe = AddButton("me-author", I18n.Get("SearchFilterAuthorMe"), "me-author", "Images/Design3/icon-user");
            buttonMe.Selected = true;

            fixedButtons = new List<SearchFilterButton>() { buttonFriends, buttonMe };
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            if (filterState is RouteFilterData)
            {
                var routeFilterState = (RouteFilterData)filterState;
                UpdateButtons(routeFilterState);
            }
            else if (filterState is EventFilterData)
            {
                var eventFilterState = (EventFilterData)filterState;
                UpdateButtons(eventFilterState);
            }
            else
            {
                // Any other type is rejected, including null, for which the message shows an empty
                // type name.
                throw new ArgumentException($"Unsupported filter state type: {filterState?.GetType().Name}");
            }
        }

        public void UpdateButtons(RouteFilterData filterState)
        {
            buttonFriends.SetDisplay(filterState.CreatedByFriends);
            buttonMe.SetDisplay(filterState.CreatedByMe);

            // Both lists are cleared and the fixed buttons are re-added first, so they keep the
            // leading positions. Their visibility comes from the state flags just above, while
            // author buttons are created anew on each call.
            Buttons.Clear();
            PossibleButtons?.Clear();
            Buttons.Add(buttonFriends);
            Buttons.Add(buttonMe);

            foreach (var author in filterState.Authors)
            {
                AddButton(new AuthorFilterButton(author, userProfileManager));
            }

            Buttons.ForEach(x => x.Selected = true);

            // ToList materialises the concatenation, so PossibleButtons is a snapshot and is not
            // emptied when Buttons is cleared on the next rebuild.
            PossibleButtons = fixedButtons.Concat(Buttons).ToList();
        }

        public void UpdateButtons(EventFilterData filterState)
        {
            // Event state supplies IncludeFriendsEvents, IncludeMyEvents and CreatedBy where route
            // state supplies CreatedByFriends, CreatedByMe and Authors; the steps are otherwise
            // the same.
            buttonFriends.SetDisplay(filterState.IncludeFriendsEvents);
            buttonMe.SetDisplay(filterState.IncludeMyEvents);

            Buttons.Clear();
            PossibleButtons?.Clear();
            Buttons.Add(buttonFriends);
            Buttons.Add(buttonMe);

            foreach (var author in filterState.CreatedBy)
            {
                AddButton(new AuthorFilterButton(author, userProfileManager));
            }

            Buttons.ForEach(x => x.Selected = true);

            PossibleButtons = fixedButtons.Concat(Buttons).ToList();
        }
    }
}
