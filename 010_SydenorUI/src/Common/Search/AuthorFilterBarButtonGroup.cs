/*
 * Shows one pre-selected, removable filter button for each author uid in a route filter, and
 * rebuilds the whole set on every UpdateButtons call. A profile that the user profile manager
 * returns at once gets its button immediately. An unknown uid is fetched asynchronously, its
 * button is added later, and ButtonsRefreshed then tells the owning bar to redo its layout. One
 * cancellation source is shared across calls, so each new update makes the fetches from the
 * previous round discard their results.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Route.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Common.Search
{
    public class AuthorFilterBarButtonGroup : FilterBarButtonGroup
    {
        private IUserProfileManager userProfileManager;
        private readonly List<AuthorFilterButtonExtraCrossView> buttons = new ();
        private CancellationTokenSource cts;

        public AuthorFilterBarButtonGroup()
        {
            userProfileManager = IoC.Get<IUserProfileManager>();
            Slug = "authors";
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            // Cancel before destroying, so fetches still running from the previous round drop
            // their results instead of adding buttons to the rebuilt set.
            cts?.Cancel();
            buttons.ForEach(button => Object.Destroy(button.gameObject));
            buttons.Clear();
            // Any filter that is not a RouteFilterData leaves this group with no buttons.
            if (filterState is RouteFilterData routeFilter)
            {
                AddButtons(routeFilter.Authors);
            }
        }

        private void AddButtons(IReadOnlyList<string> firebaseUIds)
        {
            // Each rebuild gets a fresh source, because UpdateButtons has already cancelled the
            // previous one.
            cts = new ();
            foreach (var firebaseUId in firebaseUIds)
            {
                var author = userProfileManager.GetByUid(firebaseUId);
                if (author == null)
                {
                    // Fire-and-forget; the token captured here ties the fetch to this rebuild
                    // round.
                    CreateAuthorButtonAsync(firebaseUId, cts.Token)
                        .AsyncCall();
                }
                else
                {
                    CreateAuthorButton(author);
                }
            }
        }

        private void CreateAuthorButton(IPublicUserProfile userData)
        {
            var button = AddButton<AuthorFilterButtonExtraCrossView>($"author_{userData.Username}", true);
            button.Set(userData);
            buttons.Add(button);
        }

        private async Task CreateAuthorButtonAsync(string firebaseUid, CancellationToken ct)
        {
            var author = await userProfileManager.GetByUidAsync(firebaseUid);
            // Nothing is added when the profile is still unknown, when no parent has been assigned
            // yet, or when a newer UpdateButtons has cancelled this round.
            if (author == null || ButtonParent == null || ct.IsCancellationRequested)
            {
                return;
            }

            CreateAuthorButton(author);
            // In the bar this runs UpdateState, which calls UpdateButtons on this group again and
            // so starts a new rebuild round.
            ButtonsRefreshed?.Invoke();
        }

        /// <summary>
        /// Reports only active buttons, as a new list on each access.
        /// </summary>
        public override IReadOnlyList<SearchFilterButtonView> Buttons =>
            buttons.Where(x => x.Active).ToList();
    }
}
