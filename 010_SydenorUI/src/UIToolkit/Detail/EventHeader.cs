/*
 * Fills the header of an event detail page from an EventHeaderViewModel: the title, start time
 * texts, author, description, attribute values and a row of tags. The constructor looks up every
 * element once and registers Set to run when the header container loads, so each later load
 * rewrites the same elements. Attribute texts come from an EventHeaderFormatter built on each
 * load. The tag row is cleared and rebuilt every time, with each tag cloned from a template taken
 * from the layout.
 */
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Event.Content.Container;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Event.Common;
using Sydenor.UI.Event.Content;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail.Components;
using UnityEngine.UIElements;
using Color = UnityEngine.Color;
using Colors = Sydenor.UI.Common.Consts.Colors;
using Coins = Sydenor.UI.Common.Formatting.ApiBaseFormatters.Coins;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class EventHeader : DetailContainerScript
    {
        private readonly VisualElement tags;
        private readonly VisualTreeAsset tagAsset;
        private readonly Label title;
        private readonly Label startsIn;
        private readonly Label startDateTime;
        private readonly VisualElement author;
        private readonly RemoteImage authorInfoAvatar;
        private readonly Label authorInfoUsername;
        private readonly DescriptionElement description;
        private readonly Label distance;
        private readonly Label elevation;
        private readonly Label registeredUsers;
        private readonly Label coins;
        private readonly Label experience;

        public EventHeader(VisualElement root, DetailPageHeaderContainer<EventHeaderViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public EventHeader(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<EventHeaderViewModel>>(Set);

            tags = root.AssertQ("Tags");
            // The first child of Tags serves as the tag template and is then removed, so the
            // layout must hold at least one child there.
            tagAsset = tags[0].GetTemplate();
            tags.Clear();

            title = root.AssertQ<Label>("Title");

            var topText = root.AssertQ("TopText");
            startsIn = topText.AssertQ<Label>("StartsIn");
            startDateTime = topText.AssertQ<Label>("StartDateTime");

            author = root.AssertQ("Author");
            var authorAndRoute = root.AssertQ("AuthorAndRoute");
            var authorInfoView = authorAndRoute.AssertQ("AuthorInfoView");
            authorInfoAvatar = authorInfoView.AssertQ<RemoteImage>("Avatar");
            authorInfoUsername = authorInfoView.AssertQ<Label>("Username");

            description = new DescriptionElement(root.AssertQ("Description"));

            var attributes = root.AssertQ("Attributes");
            distance = attributes.AssertQ("Distance").AssertQ<Label>();
            elevation = attributes.AssertQ("Elevation").AssertQ<Label>();
            registeredUsers = attributes.AssertQ("RegisteredUsers").AssertQ<Label>();
            coins = attributes.AssertQ("Coins").AssertQ<Label>();
            experience = attributes.AssertQ("Experience").AssertQ<Label>();
        }

        private void Set(DetailPageHeaderContainer<EventHeaderViewModel> container)
        {
            Set(container.Data);
        }

        private void Set(EventHeaderViewModel data)
        {
            title.text = data.Title.ToUpper();

            // When the start time cannot be synced, a toast is shown, but the status text is still
            // built from the out value.
            if (!EventTimeHelper.TrySyncStartTime(data.StartTimeUtc, out var eventStartTime))
                Sydenor.UI.Training.Command.StartTrainingCommandViewController.ShowTimeSynchronizationIssuesToastMessage(I18n.Get(nameof(Translation.EventDetailTimeSynchronizationFailed)));
            startsIn.text = EventTimeHelper.GetEventTimeStatusText(eventStartTime, data.Status, data.Type);
            startDateTime.text = data.StartTimeUtc.ToSydenorFormattedDatetime();

            // The author block is hidden unless the creator is present and has a non-empty
            // FirebaseUid.
            if (data.CreatedBy == null || string.IsNullOrEmpty(data.CreatedBy.FirebaseUid))
                author.SetDisplay(false);
            else
            {
                author.SetDisplay(true);
                authorInfoAvatar.Url = data.CreatedBy.ProfileImageUrl;
                authorInfoUsername.text = data.CreatedBy.UserName;
            }
            description.SetText(data.Description);

            var formatter = new EventHeaderFormatter(data);
            distance.text = formatter.DistanceDetailed.GetFormattedValue();
            elevation.text = formatter.UpClimb.GetFormattedValue();
            registeredUsers.text = formatter.RegisteredUsers.GetFormattedValue();
            // Official events show the exact coin value; all other events use the less-or-equal
            // style.
            coins.text = formatter.Coins.Style(data.IsOfficial ? Coins.FormatStyle.Exact : Coins.FormatStyle.LessOrEqual).GetFormattedValue();
            experience.text = formatter.Experience.GetFormattedValue();
            // Hides the whole experience row, meaning the label's parent, when the formatter says
            // the value should not be shown.
            experience.parent.SetDisplay(formatter.Experience.ShouldShow);

            SetTags(data);
        }

        private void SetTags(EventHeaderViewModel data)
        {
            // Clearing first keeps repeated loads from stacking tags. Tags are added in a fixed
            // order: invitation, joined, official, trainer type, no drafting, private, event type.
            // Trainer type and event type always add one tag each, so at least two tags appear.
            // For example, a public official race for smart trainers only, with drafting, gets
            // Official, Smart trainers and Race.
            tags.Clear();
            if (data.AsInvitation)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get(nameof(Translation.EventInvitationTileInvitationTag)), Colors.Design3.NonContextual.ElectricIndigo.Default, Colors.Design3.Text.Default).Root);
            }
            if (data.IsUserRegistered)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get(nameof(Translation.JoinedTag)), Colors.Design3.NonContextual.Eucalyptus.Default, Colors.Design3.Text.OnColor, "Images/Vector/icon-yes", Colors.Design3.Text.OnColor).Root);
            }
            if (data.IsOfficial)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get(nameof(Translation.OfficialTag)), Colors.Design3.Background.Canvas, Colors.Design3.NonContextual.JonquilYellow.Default, "Images/Vector/icon-sydenor").Root);
            }
            if (data.IsOnlySmartTrainers)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get(nameof(Translation.EventDetailHeaderSmartTrainersText)), Colors.Design3.Background.Canvas, Colors.Design3.Text.Default, "Images/Vector/icon-smart-trainer").Root);
            }
            else
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get(nameof(Translation.EventDetailHeaderAllTrainersText)), Colors.Design3.Background.Canvas, Colors.Design3.Text.Default, "Images/Vector/icon-bicycle-athletic").Root);
            }
            if (!data.Drafting)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get(nameof(Translation.EventDetailNoDraftingTag)), Colors.Design3.Background.Canvas, Colors.Design3.Text.Default, "Images/Vector/icon-no-drafting").Root);
            }

            // Only events that are not public get the lock tag.
            if (!data.IsPublic)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get(nameof(Translation.EventDetailHeaderPrivateTitle)), Colors.Design3.Background.Canvas, Colors.Design3.Text.Default, "Images/Vector/icon-lock").Root);
            }

            // Any type other than Race is tagged as a group ride.
            if (data.Type == EventType.Race)
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get(nameof(Translation.EventTileTypeRaceTag)), Colors.Design3.Background.Canvas, Colors.Design3.Text.Default).Root);
            }
            else
            {
                tags.Add(new Tag(tagAsset.CloneTree(), I18n.Get(nameof(Translation.EventTileTypeGroupRideTag)), Colors.Design3.Background.Canvas, Colors.Design3.Text.Default).Root);
            }
        }
    }
}
