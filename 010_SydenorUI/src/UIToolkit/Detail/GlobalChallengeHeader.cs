/*
 * Builds the header of a global challenge detail page. It shows time status and exact start text,
 * logo, description, a joined tag and the registered rider count. The constructor takes the first
 * child of Tags as a template and empties the container, so each Set rebuilds the tags from that
 * template. Tapping the description pushes a full description screen built from the view model
 * that Set stored.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Challenge.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail.Components;
using Sydenor.UI.UIToolkit.GlobalChallenge;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class GlobalChallengeHeader : DetailContainerScript
    {
        private readonly VisualElement tags;
        private readonly VisualTreeAsset tagAsset;
        private readonly Label endsInLabel;
        private readonly Label startDateTimeLabel;
        private readonly RemoteImage logo;
        private readonly DescriptionElement description;
        private readonly Label ridersLabel;

        /// <summary>
        /// Null until Set runs. ShowDescription relies on this field.
        /// </summary>
        private GlobalChallengeHeaderViewModel data;

        public GlobalChallengeHeader(VisualElement root, DetailPageHeaderContainer<GlobalChallengeHeaderViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public GlobalChallengeHeader(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<GlobalChallengeHeaderViewModel>>(Set);

            tags = root.AssertQ("Tags");
            // Tags must contain at least one child in the markup at construction, because its
            // template is reused for every tag.
            tagAsset = tags[0].GetTemplate();
            // Removes the sample child so only tags added in Set are shown.
            tags.Clear();

            var topText = root.AssertQ("TopText");
            endsInLabel = topText.AssertQ<Label>("EndsIn");
            startDateTimeLabel = topText.AssertQ<Label>("StartDateTime");
            logo = root.AssertQ<RemoteImage>("Logo");

            // ShowDescription is passed as the click handler for the description element.
            description = new DescriptionElement(root.AssertQ("Description"), ShowDescription, alwaysAllowClick: true);

            var joinedRidersContainer = root.AssertQ("JoinedRiders");
            ridersLabel = joinedRidersContainer.AssertQ<Label>("Value");
        }

        private void Set(DetailPageHeaderContainer<GlobalChallengeHeaderViewModel> container)
        {
            data = container.Data;
            endsInLabel.text = ChallengeTimeHelper.GetGlobalChallengeTimeStatusText(data);
            startDateTimeLabel.text = ChallengeTimeHelper.GetGlobalChallengeExactTimeText(data);
            logo.Url = data.LogoUrl;
            description.SetText(data.Description);

            // Cleared on every Set so repeated loads do not stack duplicate tags.
            tags.Clear();

            // The joined tag is the only tag created. When not joined, Tags stays empty.
            if (data.Joined)
            {
                var joinedTag = new Tag(
                    tagAsset.CloneTree(),
                    I18n.Get("JoinedTag"),
                    Colors.Design3.NonContextual.Eucalyptus.Default,
                    Colors.Design3.Text.OnColor,
                    "Images/Vector/icon-yes-bold",
                    Colors.Design3.Icon.OnColor
                );

                tags.Add(joinedTag.Root);
            }

            ridersLabel.text = data.RegisteredUsersCount.ToString();
        }

        private void ShowDescription()
        {
            // Guards against a tap before the first load has supplied data.
            if (data == null)
            {
                return;
            }

            var screen = Screens.Create<GlobalChallengeDescriptionScreen>();
            screen.Set(data.Description, data.LogoUrl);
            Screens.Push(screen);
        }
    }
}
