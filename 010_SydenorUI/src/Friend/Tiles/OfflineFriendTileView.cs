/*
 * Lays out a friend tile with a 96-pixel avatar and a 232×64 name box restyled to Display32 in the
 * muted colour. The name and the state row are centred vertically as one block beside the avatar.
 */
using Sydenor.Backend.Friend.Content.Container;
using Sydenor.UI.Common.Factories;

namespace Sydenor.UI.Friend.Tiles
{
    public class OfflineFriendTileView : BaseFriendTileView
    {
        private const int AvatarSize = 96;
        private const int NameLabelMaxHeight = 64;
        private const int NameLabelMaxWidth = 232;

        /// <summary>
        /// Hides the base property with the same type and only forwards to it.
        /// </summary>
        public new FriendTileContainer Data
        {
            get => base.Data;
            set => base.Data = value;
        }

        protected override int GetAvatarSize() => AvatarSize;
        protected override int GetNameLabelMaxHeight() => NameLabelMaxHeight;
        protected override int GetNameLabelMaxWidth() => NameLabelMaxWidth;

        protected override void Initialize()
        {
            base.Initialize();
            LabelFactory.Design3.Style(nameLabel, Common.Styles.LabelStyles.Display32, Common.Consts.Colors.Design3.Text.Muted);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            avatarImage.Left = 24;
            avatarImage.CenterY = Height / 2;
            careerLevelImage.Bottom = avatarImage.Bottom;
            // The 48-pixel badge shares the avatar's bottom edge and starts 60 pixels in, so it
            // reaches 12 pixels past the 96-pixel avatar's right edge.
            careerLevelImage.Left = avatarImage.Left + 60;

            // For example, a name of 64, a state label of 28 and the gap of 8 give 100; in a
            // 200-high tile the name top is then (200-100)/2 = 50.
            var contentHeight = nameLabel.Height + onlineStateLabel.Height + 8;
            nameLabel.Left = avatarImage.Right + 32;
            nameLabel.Top = (Height - contentHeight) / 2;
            onlineStateIndicator.Left = nameLabel.Left;
            onlineStateIndicator.Top = nameLabel.Bottom + 15;
            onlineStateLabel.Left = onlineStateIndicator.Right + 8;
            onlineStateLabel.CenterY = onlineStateIndicator.CenterY;
        }
    }
}
