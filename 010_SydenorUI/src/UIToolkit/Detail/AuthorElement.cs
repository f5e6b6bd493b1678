/*
 * Shows who created a piece of content, either as a static info view or as a clickable button that
 * opens route search filtered by that author. Set picks a layout from which identity fields are
 * present and whether linking is allowed, and the private helpers fill the plain and default
 * layouts. After each call exactly one of the two views is displayed and the other is hidden.
 */
using Sydenor.Backend;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.Search;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Search;
using UnityEngine.UIElements;
using UnityEngine;
using Sydenor.Backend.ContentProvider.Container;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class AuthorElement : UitkTemplateScript
    {
        private readonly VisualElement info;
        private readonly RemoteImage infoAvatar;
        private readonly Label infoUsername;
        
        private readonly Button button;
        private readonly RemoteImage buttonAvatar;
        private readonly Label buttonUsername;

        /// <summary>
        /// Loaded from Resources on the first SetDefault call and reused on later calls.
        /// </summary>
        private Texture2D defaultAvatar;
        
        public AuthorElement(VisualElement root) : base(root)
        {
            info = root.AssertQ("InfoView");
            infoAvatar = info.AssertQ<RemoteImage>("Avatar");
            infoUsername = info.AssertQ<Label>("Username");

            button = root.AssertQ<Button>("Button");
            buttonAvatar = button.AssertQ<RemoteImage>("Avatar");
            buttonUsername = button.AssertQ<Label>("Username");
        }

        public void Set(CreatedByViewModel data, bool allowSearchLink = true)
        {
            // Cases in order: nothing usable goes to the default author, and a name without an id
            // gets plain text. An id that is official or not linkable gets the info view, and any
            // other id gets the search button. For example, a UserName with an empty FirebaseUid
            // takes the plain path, even when allowSearchLink is true.
            if (data == null || (string.IsNullOrEmpty(data.FirebaseUid) && string.IsNullOrEmpty(data.UserName)))
            {
                SetDefault();
            }
            else if (string.IsNullOrEmpty(data.FirebaseUid) && !string.IsNullOrEmpty(data.UserName))
            {
                SetPlain(data.UserName);
            }
            else if (SydenorConstants.IsOfficialSydenorAccount(data.FirebaseUid) || !allowSearchLink)
            {
                // Reached when an id is present but belongs to the official account or linking is
                // turned off. The author is shown as static info with no search link.
                info.SetDisplay(true);
                button.SetDisplay(false);
                infoAvatar.SetImageSource(data.ProfileImageUrl);
                infoUsername.text = data.UserName;
            }
            else
            {
                button.SetDisplay(true);
                info.SetDisplay(false);
                // The button path sets the avatar through Url, whereas the info paths go through
                // SetImageSource.
                buttonAvatar.Url = data.ProfileImageUrl;
                buttonUsername.text = data.UserName;
                // The click handler captures this call's FirebaseUid, so it searches for the
                // author passed to Set.
                button.Clicked( () => OpenSearchWithUserFilter(data.FirebaseUid), "author");
            }
        }

        private void SetPlain(string username)
        {
            info.SetDisplay(true);
            button.SetDisplay(false);
            infoUsername.text = username;
            // A name-only author has no image URL, so null is passed as the source.
            infoAvatar.SetImageSource(null);
        }

        private void SetDefault()
        {
            info.SetDisplay(true);
            button.SetDisplay(false);

            // Fallback identity used when the data is null or has neither an id nor a name.
            infoUsername.text = "Sydenor";
            defaultAvatar ??= Resources.Load<Texture2D>("Images/avatar-sydenor");
            infoAvatar.SetImageSource(null, defaultAvatar);
        }
        
        private void OpenSearchWithUserFilter(string firebaseUid)
        {
            // An existing search screen and anything above it are popped before a new one is
            // pushed, so the author filter starts from a fresh search screen.
            var searchScreen = Screens.GetScreen<SearchScreen>();
            if (searchScreen != null)
            {
                Screens.PopAbove(searchScreen, null);
                Screens.Pop(searchScreen);
            }

            Screens.Push(new SearchScreenAddress(SearchScreenType.Route, filterAuthor: firebaseUid));
        }
    }
}
