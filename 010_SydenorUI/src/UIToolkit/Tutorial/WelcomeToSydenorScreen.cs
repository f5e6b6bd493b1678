/*
 * Shows the tutorial welcome overlay with the rider's name, avatar and frame, jersey and helmet
 * previews, and a button that starts the tutorial ride. LoadViews starts LoadData without awaiting
 * it. LoadData shows a spinner, fills in the username, loads the avatar setup and its prefabs,
 * hands the setup to the avatar view and starts the three part previews, then swaps the spinner
 * for the content. SetTutorialData stores the route id and the rider-type description, and the
 * route id is later sent with StartTutorialCommand. Every close path shuts the avatar camera
 * first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Training.Command;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Garage.Avatar;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Tutorial
{
    public class WelcomeToSydenorScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private IAvatarInfoManager avatarInfoManager;
        private IAssetInstanceManager assetInstanceManager;
        private IUserAvatarManager userAvatarManager;
        private IUserProfileManager userProfileManager;

        /// <summary>
        /// Stops LoadUserAvatarSetup from running twice at the same time.
        /// </summary>
        private bool loadingAvatar;

        private Label riderTypeDescriptionLabel;
        private Label frameLabel;
        private Label jerseyLabel;
        private Label helmetLabel;
        private RemoteImage frameIcon;
        private RemoteImage jerseyIcon;
        private RemoteImage helmetIcon;
        private Button startRideButton;
        private Label riderNameLabel;
        private AvatarView avatarView;
        private VisualElement content;
        private LoadingSpinner loadingSpinner;
        private Button closeButton;

        /// <summary>
        /// SetTutorialData sets this value and StartTutorialRide sends it. It stays 0 if
        /// SetTutorialData was never called.
        /// </summary>
        private int routeId;

        Vector2Int? IScaling.MinimumReferenceResolution { get; } = new Vector2Int(1600, 900);

        protected override bool ApplySafeRightOffset => true;

        protected override void Awake()
        {
            base.Awake();
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            assetInstanceManager = IoC.Get<IAssetInstanceManager>();
            userAvatarManager = IoC.Get<IUserAvatarManager>();
            userProfileManager = IoC.Get<IUserProfileManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            riderTypeDescriptionLabel = root.AssertQ<Label>("RiderType");
            frameLabel = root.AssertQ<Label>("FrameLabel");
            jerseyLabel = root.AssertQ<Label>("JerseyLabel");
            helmetLabel = root.AssertQ<Label>("HelmetLabel");

            frameIcon = root.AssertQ<RemoteImage>("FrameIcon");
            jerseyIcon = root.AssertQ<RemoteImage>("JerseyIcon");
            helmetIcon = root.AssertQ<RemoteImage>("HelmetIcon");

            startRideButton = root.AssertQ<Button>("StartRide");
            startRideButton.Clicked(StartTutorialRide);
            riderNameLabel = root.AssertQ<Label>("RiderName");
            avatarView = new AvatarView(root.AssertQ("AvatarView"));
            content = root.AssertQ("Content");
            loadingSpinner = root.AssertQ<LoadingSpinner>("LoadingSpinner");

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            // Started without awaiting, so LoadViews returns while the data loads in the
            // background.
            LoadData().AsyncCall();
        }

        public override void OnEscape()
        {
            base.OnEscape();
            Close();
        }

        public override void Close()
        {
            // The avatar camera is closed before the base close. Escape and start ride both come
            // through here.
            avatarView.CloseAvatarCamera();
            base.Close();
        }

        private async Task LoadData()
        {
            // The spinner stays visible until the avatar setup finishes or fails.
            ToggleLoading(true);
            LoadCurrentUser();
            await LoadUserAvatarSetup();
            ToggleLoading(false);
        }

        private void ToggleLoading(bool loading)
        {
            // The spinner and content are always shown opposite each other. SetUpNavigation links
            // the two buttons only while content is displayed, so ReScan follows each switch.
            loadingSpinner.SetDisplay(loading);
            content.SetDisplay(!loading);
            ReScan();
        }

        private void LoadCurrentUser()
        {
            IUserProfile currentUser = userProfileManager.GetUser();
            riderNameLabel.text = currentUser.Username;
        }

        public void StartTutorialRide()
        {
            // Closes first, then dispatches the tutorial command with the stored route id.
            Close();
            UIController.Instance.AppCommandDispatcher.Dispatch(new StartTutorialCommand(routeId: routeId));
        }

        private async Task LoadUserAvatarSetup()
        {
            // A second call made while a load is running returns at once, without waiting for the
            // first load.
            if (loadingAvatar)
            {
                return;
            }

            loadingAvatar = true;

            try
            {
                UserAvatarSetup avatarSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync();
                // Prefabs are loaded before the avatar view is given the setup.
                await assetInstanceManager.LoadPrefabsAsync(avatarSetup, true);
                avatarView.LoadAvatar(avatarSetup);

                // The previews are started without awaiting, so the spinner can disappear before
                // their icons and names arrive.
                SetPreviewPart(avatarSetup, "frame", frameIcon, frameLabel).AsyncCall();
                SetPreviewPart(avatarSetup, "jersey", jerseyIcon, jerseyLabel).AsyncCall();
                SetPreviewPart(avatarSetup, "helmet", helmetIcon, helmetLabel).AsyncCall();
            }
            catch (Exception e) //this is due to avatar loading may be too long and the user tries to leave. We try to catch all the exceptions that may happen here
            {
                // A failure during setup or prefab loading shows the content instead of leaving
                // the spinner up. LoadData then calls ToggleLoading(false) again.
                ToggleLoading(false);
            }

            // Reached after both success and a caught failure, so a later call can load again.
            loadingAvatar = false;
        }

        private async Task SetPreviewPart(UserAvatarSetup setup, string category, RemoteImage icon, Label label)
        {
            // Only the first part in the category is previewed. If the setup has no part in that
            // category, both the icon and the label are hidden.
            AvatarPart partPreview = setup.Parts.FirstOrDefault(p => p.Category == category);

            if (partPreview == null)
            {
                icon.SetDisplay(false);
                label.SetDisplay(false);
                return;
            }

            icon.SetDisplay(true);
            label.SetDisplay(true);

            (string Image, string Name) partPromoImageUrl = await GetPartPromoImageUrl(partPreview.Id);
            string icoImage = partPromoImageUrl.Image;
            string title = partPromoImageUrl.Name;

            label.text = title.ToUpper();
            icon.Url = icoImage;
        }

        private async Task<(string Image, string Text)> GetPartPromoImageUrl(string partId)
        {
            AvatarPartItem preview = await userAvatarManager.GetAvatarPartItemById(partId);
            // If no item is found, both tuple values come back null.
            return (preview?.PromoImageUrl, preview?.Title);
        }

        public void SetTutorialData(RideTutorialRiderType riderType, int routeId)
        {
            this.routeId = routeId;

            // Any rider type not listed below leaves the description label empty.
            string description = string.Empty;
            riderTypeDescriptionLabel.text = riderType switch
            {
                RideTutorialRiderType.Adventure => I18n.Get("RiderTypeAdventureDescription"),
                RideTutorialRiderType.Training => I18n.Get("RiderTypeTrainingDescription"),
                RideTutorialRiderType.Social => I18n.Get("RiderTypeSocialDescription"),
                RideTutorialRiderType.Triathlon => I18n.Get("RiderTypeTriathlonDescription"),
                _ => description
            };
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            
            navigation.Default = closeButton;

            // The close and start ride buttons are linked only while content is shown. During
            // loading, only the close button default is set.
            if (content.GetDisplay())
            {
                closeButton.Navigation(navigation)
                    .Down(startRideButton)
                    .Left(startRideButton);

                startRideButton.Navigation(navigation)
                    .Up(closeButton)
                    .Right(closeButton);
            }
        }
    }
}
