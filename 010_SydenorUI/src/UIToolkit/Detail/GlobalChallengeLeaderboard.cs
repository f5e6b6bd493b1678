/*
 * Shows a global challenge leaderboard. Set rebuilds the entry list from the loaded view model and
 * highlights the current user's row. If the user is not in the list, it adds their row separately
 * below a separator line. The friends-only toggle changes a parameter on the container address and
 * reloads, and the new data comes back through Set. Explore more opens an authenticated
 * leaderboard URL, falls back to the public URL on any exception, and uses a QR dialog when no
 * external browser is available.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Http;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Units;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class GlobalChallengeLeaderboard : DetailContainerScript
    {
        private readonly Toggle friendsOnlyToggle;
        private readonly VisualElement entriesList;
        private readonly VisualElement emptyLine;
        private readonly VisualElement userEntryContainer;
        private readonly VisualTreeAsset entryTemplate;

        public GlobalChallengeLeaderboard(VisualElement root, GlobalChallengeLeaderboardContainer container) : this(root)
        {
            InitContainer(container);
        }

        public GlobalChallengeLeaderboard(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<GlobalChallengeLeaderboardContainer>(Set);

            friendsOnlyToggle = root.AssertQ<Toggle>("FriendsOnlyToggle");
            entriesList = root.AssertQ("EntriesList");
            // The first child in the markup serves as the row template and is removed right after.
            entryTemplate = entriesList[0].GetTemplate();
            entriesList.Clear();
            emptyLine = root.AssertQ("EmptyLine");
            userEntryContainer = root.AssertQ("UserEntryContainer");
            userEntryContainer.Clear();

            friendsOnlyToggle.RegisterValueChangedCallback(OnFriendsOnlyToggled);

            root.AssertQ<Button>("ExploreMoreButton").AsyncClicked(ExploreMoreAsync);
        }

        private void Set(GlobalChallengeLeaderboardContainer container)
        {
            var vm = container.Data;
            // Setting the toggle without notification keeps OnFriendsOnlyToggled from firing,
            // which would otherwise reload again on every load.
            friendsOnlyToggle.SetValueWithoutNotify(vm.ShowFriendsOnly);

            entriesList.Clear();

            foreach (var entry in vm.Data.Entries)
            {
                // Rows are matched to the current user by FirebaseUid, not by position.
                var isUser = vm.Data.UserEntry != null && vm.Data.UserEntry.FirebaseUid == entry.FirebaseUid;
                var ui = CreateEntry(entry, isUser, vm.UnitSystem);

                entriesList.Add(ui.Root);
            }

            var hasUserEntry = vm.Data.UserEntry != null;
            // Example: the list holds the top 10 and the user ranks 57th. The user is absent from
            // Entries, so their row is added separately and the separator is shown.
            var userIncludedInList = hasUserEntry && vm.Data.Entries.Exists(e => e.FirebaseUid == vm.Data.UserEntry.FirebaseUid);

            if (hasUserEntry && !userIncludedInList)
            {
                // Cleared before adding so reloads leave only one user row. In the else branch it
                // is only hidden, not cleared.
                userEntryContainer.Clear();
                var userUi = CreateEntry(vm.Data.UserEntry, isUser: true, vm.UnitSystem);
                userEntryContainer.Add(userUi.Root);
                emptyLine.SetDisplay(true);
                userEntryContainer.SetDisplay(true);
            }
            else
            {
                emptyLine.SetDisplay(false);
                userEntryContainer.SetDisplay(false);
            }
        }

        private GlobalChallengeLeaderboardEntry CreateEntry(GlobalChallengeLeaderboardEntryData entry, bool isUser, UnitSystem unitSystem)
        {
            var element = (VisualElement)entryTemplate.CloneTree();
            // The same 2px top margin applies to list rows and to the separate user row.
            element.style.marginTop = 2;
            return new GlobalChallengeLeaderboardEntry(element, entry, isUser, unitSystem);
        }

        private void OnFriendsOnlyToggled(ChangeEvent<bool> evt)
        {
            // Stores the new friends-only value in the address so Reload fetches the filtered
            // leaderboard.
            containerAddress = containerAddress.WithUpdatedParameter("friends-only", evt.newValue);
            Reload();
        }

        private async Task ExploreMoreAsync()
        {
            var urlProvider = IoC.Get<SydenorUrlProvider>();
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                Screens.ShowUitkDialog(QRDialog.Create(QRDialogViewModelFactory.CreateGlobalChallengeExploreMore(urlProvider)));
                return;
            }

            try
            {
                var url = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.GlobalChallengeLeaderboard);

                // After the await the element may have left its panel, for example because the
                // page was closed. In that case no browser is opened.
                if (Root?.panel == null)
                {
                    return;
                }

                UIUtils.OpenUrl(url);
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.GlobalChallengeLeaderboard.ToPublic()));
            }
        }
    }
}
