/*
 * Draws a global challenge tile with a background image, a logo, the count of registered users, a
 * progress widget, a joined tag, a join or results button and a contribution badge. Awake adds a
 * control component that supplies the registration action and the avatar URL. Initialize creates
 * every child view once. Set reads the challenge from the container and uses its Joined and
 * Finished flags to switch which parts are shown and what the button does. LayoutChildren then
 * places the active parts at fixed offsets from the tile edges.
 */
using Sydenor.Backend.ContentProvider;
using System;
using Caliburn.Micro;
using static Sydenor.Backend.ContentProvider.AddressRegistry;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common.Tiles.Widgets;
using Sydenor.UI.GlobalChallenge.Tiles.Widgets;
using PeldaRia.UI;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.GlobalChallenge.Tiles
{
    public class GlobalChallengeTileView : AdvancedTileView, ISettableTile<GlobalChallengeTileContainer>
    {
        private GlobalChallengeTileControlComponent controlComponent;

        private TileTagView joinedTag;
        private SimpleButton joinButton;
        private GlobalChallengeTileProgressView progressView;

        private UIImageLabel registeredUsersLabel;

        private UIView userContributionBackground;
        private Common.Avatar.AvatarView avatarView;
        private UILabel contributedMetersLabel;
        private UILabel requiredMetersLabel;

        private UICachedRawImageView challengeLogo;

        /// <summary>
        /// Hides the base property with a typed view; the getter yields null when the base data
        /// holds some other container type.
        /// </summary>
        public new GlobalChallengeTileContainer Data
        {
            get => base.Data as GlobalChallengeTileContainer;
            set => base.Data = value;
        }

        protected override void Awake()
        {
            base.Awake();

            // Initialize wires the join button to this component, so it must exist before
            // Initialize runs.
            controlComponent = AddComponent<GlobalChallengeTileControlComponent>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Design3.Background.Canvas;

            // The tag stays built at all times; Set shows it only while the user has joined.
            joinedTag = AddTag(
                "Images/Design3/icon-yes",
                I18n.Get("JoinedTag").ToUpper(),
                Colors.Design3.NonContextual.Eucalyptus.Default,
                Colors.Design3.NonContextual.DarkInkBlue.Default,
                Colors.Design3.NonContextual.DarkInkBlue.Default);

            // Starts as a join button; Set later swaps its handler and text depending on whether
            // the challenge has finished.
            joinButton = ButtonFactory.Design3.Create(
                transform,
                "joinButton",
                ButtonStyles.Accent.Large,
                I18n.Get("GlobalChallengeJoinButton"),
                null,
                true,
                null,
                controlComponent.RegisterToChallengeAsync);

            progressView = Create<GlobalChallengeTileProgressView>(transform);

            registeredUsersLabel = ImageLabelFactory.Design3.Create(
                transform,
                "registeredUsersLabel",
                LabelStyles.Text24Bold,
                Resources.Load<Sprite>("Images/Design3/icon-user-check"),
                Colors.Design3.Text.Default);

            userContributionBackground = Create<UIView>(transform);
            userContributionBackground.BackgroundColor = Colors.Design3.Background.Canvas;
            userContributionBackground.SetCornerRadius(36f);

            avatarView = Create<Common.Avatar.AvatarView>(userContributionBackground.transform, "avatarView");
            avatarView.BorderWidth = 0;
            avatarView.Size = new Vector2(56, 56);
            
            contributedMetersLabel = LabelFactory.Design3.Create(userContributionBackground.transform, "contributedMetersLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Accent);
            requiredMetersLabel = LabelFactory.Design3.Create(userContributionBackground.transform, "requiredMetersLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Muted);

            challengeLogo = Create<UICachedRawImageView>(transform);
            challengeLogo.name = "challengeLogo";
            // The logo stays transparent until its image has loaded, so nothing is drawn before
            // the download arrives.
            challengeLogo.Color = Colors.Clear;
            challengeLogo.Loaded += () =>
            {
                challengeLogo.Color = Colors.White;
            };

            // The inherited background image gets the same treatment: it is invisible until
            // loaded.
            backgroundImage.Color = Colors.Clear;
            backgroundImage.Loaded += () =>
            {
                backgroundImage.Color = Colors.White;
            };

            // Navigation mode None leaves the button out of Unity UI's automatic keyboard and
            // gamepad navigation.
            UINavigation.SetNavigation(joinButton.ButtonComponent, Navigation.Mode.None);
        }

        public void Set(GlobalChallengeTileContainer dataContainer, UnitSystem unitSystem)
        {
            var challenge = dataContainer.Data;

            // With no challenge data the tile keeps whatever it showed before.
            if (challenge == null)
                return;

            SetDetailPageAddress(DetailAddress.GlobalChallenge.Page);

            backgroundImage.Url = challenge.ImageUrl;
            challengeLogo.Url = challenge.LogoUrl;
            registeredUsersLabel.Text = challenge.RegisteredUsersCount.ToString();

            // This has to run before SetStages, because the progress widget's Set clears stage
            // markers for joined users; a joined user on a finished challenge gets the markers
            // back only through the call below.
            progressView.Set(challenge, unitSystem);

            if (!challenge.Joined || challenge.Finished)
            {
                progressView.SetStages(challenge.Stages);
            }

            joinedTag.Active = challenge.Joined;

            // Not joined shows Join, finished shows Check results, and joined while running hides
            // the button so the contribution badge can take its place.
            joinButton.Active = !challenge.Joined || challenge.Finished;
            if (challenge.Finished)
            {
                joinButton.Text = I18n.Get("GlobalChallengeCheckResultsButton");

                // Only one of the two handlers is set at a time, so a click never starts both
                // registration and the results action; the results click goes to OnButtonClick
                // when it has a listener.
                joinButton.AsyncAction = null;
                joinButton.Action = () =>
                {
                    OnButtonClick?.Invoke();
                };
            }
            else
            {
                joinButton.Text = I18n.Get("GlobalChallengeJoinButton");

                joinButton.Action = null;
                joinButton.AsyncAction = controlComponent.RegisterToChallengeAsync;
            }

            // This is the exact opposite of the button's condition, so the badge and the button
            // never show together and can share the bottom-right corner.
            userContributionBackground.Active = challenge.Joined && !challenge.Finished;
            ShowParticipationProgress(challenge, unitSystem);

            // Visibility and label texts may have changed, so layout is requested again.
            NeedsLayoutChildren = true;
        }

        private void ShowParticipationProgress(GlobalChallengeViewModel challenge, UnitSystem unitSystem)
        {
            if (!challenge.Joined || challenge.Finished)
                return;

            avatarView.Url = controlComponent.AvatarUrl;

            // The stage contribution is converted to the unit system's kilometre-level unit and
            // printed with two decimals, so a value of 1.234 appears as "1.23".
            var userMeters = Units.ConvertDistance(
                    challenge.CurrentStageUserContributedMeters,
                    unitSystem,
                    true,
                    Unit.Kilometer)
                .ToString("0.00");

            var requiredMeters = Units.FormatDistance(challenge.MetersPerTierToQualify, unitSystem);

            contributedMetersLabel.Text = $"{userMeters}";
            // The leading " / " lets the two labels, placed side by side, read as "1.23 / 5 km",
            // with the second label in a muted colour.
            requiredMetersLabel.Text = $" / {requiredMeters}";
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The logo uses a fixed 380 by 170 box near the top left; the progress widget keeps 48
            // on each side and sits 128 above the bottom edge.
            challengeLogo.Size = new Vector2(380, 170);
            challengeLogo.Left = 32;
            challengeLogo.Top = 80;

            progressView.Width = Width - 96;
            progressView.TrimHeight();
            progressView.Left = 48;
            progressView.Bottom = Height - 128;

            registeredUsersLabel.TrimSize();
            // The user icon is drawn at half its native sprite size.
            registeredUsersLabel.Image.Size = registeredUsersLabel.Image.NativeSize / 2;
            registeredUsersLabel.Left = 48;
            registeredUsersLabel.Bottom = Height - 48;

            LayoutUserContribution();

            LayoutJoinButton();
        }

        private void LayoutUserContribution()
        {
            if (!userContributionBackground.Active)
                return;

            contributedMetersLabel.TrimSize();
            requiredMetersLabel.TrimSize();

            // The width is the avatar plus both labels plus 56 of padding: 8 on the left, 24
            // between the avatar and the text, and 24 on the right. For example, a 56 avatar with
            // labels of 80 and 100 gives 292. A height of 72 with the 36 corner radius makes a
            // pill shape.
            userContributionBackground.Size = new Vector2(avatarView.Width + contributedMetersLabel.Width + requiredMetersLabel.Width + 56, 72);
            
            avatarView.Left = 8;
            avatarView.CenterY = userContributionBackground.Height / 2;

            contributedMetersLabel.Left = avatarView.Right + 24;
            contributedMetersLabel.CenterY = avatarView.CenterY;

            requiredMetersLabel.Left = contributedMetersLabel.Right;
            requiredMetersLabel.CenterY = contributedMetersLabel.CenterY;

            // The badge takes the same bottom-right anchor as the join button; Set makes sure only
            // one of them is active.
            userContributionBackground.Bottom = Height - 32;
            userContributionBackground.Right = Width - 48;
        }

        private void LayoutJoinButton()
        {
            if (!joinButton.Active)
                return;

            joinButton.SetPreferredSize();
            
            joinButton.Right = Width - 48;
            joinButton.Bottom = Height - 32;
        }
    }
}
