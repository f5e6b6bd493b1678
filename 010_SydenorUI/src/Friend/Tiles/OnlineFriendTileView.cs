/*
 * The tile for an online friend shows a centered avatar, name and online-state row above a preview
 * strip at the bottom. The base view creates and fills the shared parts; this subclass supplies
 * their sizes and adds the strip. Set switches the strip between an activity preview (image plus
 * title) when the friend is training or in an event, and a single status line otherwise.
 * LayoutChildren places only the strip parts that Set left active, so Set has to run before layout
 * for the strip to match the data.
 */
using Sydenor.Backend.User.Model;
namespace Sydenor.UI.Friend.Tiles
{
    using global::PeldaRia.Assetbundles;
    using global::PeldaRia.UI;
    using global::PeldaRia.Utils.Units;
    using Sydenor.Backend.Friend.Content.Container;
    using Sydenor.Backend.Friend.Model;
    using global::PeldaRia.Utils;
    using TMPro;
    using UnityEngine;
    using Common.Consts;
    using Common.Factories;
    using Common.Styles;
    using Backend.Translation;
    using Common;

    public class OnlineFriendTileView : BaseFriendTileView
    {
        private const int AvatarSize = 128;
        private const int NameLabelMaxHeight = 78;
        private const int NameLabelMaxWidth = 360;

        private UIView         previewBackground;
        private UICachedImageView previewImage;
        private UILabel        previewTitleLabel;
        private UILabel        previewNotRidingLabel;

        /// <summary>
        /// These sizes are read by the base view when it builds the avatar and name label.
        /// </summary>
        protected override int GetAvatarSize()         => AvatarSize;
        protected override int GetNameLabelMaxHeight() => NameLabelMaxHeight;
        protected override int GetNameLabelMaxWidth()  => NameLabelMaxWidth;

        protected override void Initialize()
        {
            base.Initialize();

            nameLabel.Alignment = TextAnchor.UpperCenter;

            previewBackground                 = UIRect.Create<UIView>(transform, "previewBackground");
            previewBackground.BackgroundColor = Colors.Design3.Background.Default;
            previewBackground.Size            = new Vector2(360, 75);

            previewImage         = UIRect.Create<UICachedImageView>(previewBackground.transform, "previewImage");
            // The placeholder stays visible until a URL is set and its image arrives.
            previewImage.Sprite  = Resources.Load<Sprite>(PlaceholderImagePath);
            previewImage.Size    = new Vector2(100, 75);
            // Aspect preservation is off, so any preview image is stretched to exactly 100x75, the
            // full height of the strip.
            previewImage.PreserveAspect = false;

            previewTitleLabel           = LabelFactory.Design3.Create(previewBackground.transform, "previewTitleLabel", LabelStyles.Text20ExtraBold, Colors.Design3.Text.Default);
            // 220 wide fits beside the 100-wide image and its 24 gap: 100 + 24 + 220 = 344, which
            // is inside the 360-wide strip.
            previewTitleLabel.Size      = new Vector2(220, 59);
            previewTitleLabel.OverflowMode = TextOverflowModes.Ellipsis;
            previewTitleLabel.Alignment = TextAnchor.MiddleLeft;

            // The initial text is replaced in Set whenever the friend isn't training or in an
            // event.
            previewNotRidingLabel = LabelFactory.Design3.Create(previewBackground.transform, "previewNotRidingLabel", LabelStyles.Text20, Colors.Design3.Text.Muted, I18n.Get("FriendNotRiding"));
        }

        public override void Set(FriendTileContainer dataContainer, UnitSystem unitSystem)
        {
            base.Set(dataContainer, unitSystem);

            var friend = dataContainer.Data.Data;

            if (friend.OnlineState.State == UserOnlineState.InTraining ||
                friend.OnlineState.State == UserOnlineState.InEvent)
            {
                previewImage.Active      = true;
                previewTitleLabel.Active = true;
                previewNotRidingLabel.Active = false;

                previewImage.Url         = friend.OnlineState.EntityImageUrl;
                previewTitleLabel.Text   = friend.OnlineState.EntityTitle;
            }
            else
            {
                previewImage.Active      = false;
                previewTitleLabel.Active = false;
                previewNotRidingLabel.Active = true;

                // Only InWorkout gets its own text. Every other state outside training and events
                // reads as not riding.
                previewNotRidingLabel.Text = friend.OnlineState.State == UserOnlineState.InWorkout
                    ? I18n.Get("FriendInWorkout")
                    : I18n.Get("FriendNotRiding");
            }
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            avatarImage.CenterX       = Width / 2;
            avatarImage.Top           = 24;

            careerLevelImage.Bottom   = avatarImage.Bottom;
            // The career badge starts 92 into the 128-wide avatar, so it overlaps the avatar's
            // lower right.
            careerLevelImage.Left     = avatarImage.Left + 92;

            nameLabel.CenterX         = Width / 2;
            nameLabel.Top             = avatarImage.Bottom + 24;

            // This is the width of the indicator and label together, counting the indicator as 16
            // wide plus the 8 gap used below. With a tile 400 wide and a label 80 wide, the total
            // is 104, so the indicator starts at 148.
            var container = onlineStateLabel.Width + 16 + 8;
            onlineStateIndicator.Left = (Width - container) / 2;
            onlineStateIndicator.Top  = nameLabel.Bottom + 12;
            onlineStateLabel.Left     = onlineStateIndicator.Right + 8;
            onlineStateLabel.CenterY  = onlineStateIndicator.CenterY;

            previewBackground.CenterX = Width / 2;
            previewBackground.Bottom  = Height - 24;

            // This reads the Active flags set in Set, so only the visible layout of the strip is
            // positioned.
            if (previewImage.Active)
            {
                previewImage.Left    = 0;
                previewImage.Top     = 0;
                previewTitleLabel.Left    = previewImage.Right + 24;
                previewTitleLabel.CenterY = previewImage.CenterY;
            }
            else
            {
                // The status text is trimmed to its own size first, so the vertical centering and
                // the 16 left inset use its real height.
                previewNotRidingLabel.TrimSize();
                previewNotRidingLabel.CenterY = previewBackground.Height / 2;
                previewNotRidingLabel.Left    = 16;
            }
        }
    }
}
