/*
 * Menu button for the user's profile that shows the avatar over an optional label, with a circular
 * highlight behind the avatar when selected. Its address defaults to the profile screen until Set
 * supplies the avatar URL and a new address. The label appears only at 114 pixels or more, so the
 * 80-pixel compact height shows the avatar alone.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common.Avatar;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Responsive;
using PeldaRia.UI;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.ContentMenu.Buttons
{
    public class UserMenuButton : BaseContentMenuButton, ISupportCompactHeight
    {
        private const int AvatarSize = 72;
        private const int BorderSize = 6;

        public AvatarView AvatarImageView { get; private set; }

        public override float PreferredHeight => 114f;
        public float CompactHeight => 80f;

        public override UIView NavigationTarget => AvatarImageView;

        protected override void Initialize()
        {
            base.Initialize();

            Address = new BasicScreenAddress(ScreenType.Profile);

            AvatarImageView = UIView.Create<AvatarView>(transform, "AvatarImageView");
            // No avatar border; the size is set again on every layout.
            AvatarImageView.BorderWidth = 0;
            AvatarImageView.Size = new Vector2(AvatarSize, AvatarSize);
            SelectionView = CreateSelectionView();
            
            Label.OverflowMode = TextOverflowModes.Ellipsis;
        }

        public void Set(IUserProfile data, IScreenAddress address)
        {
            // Both the image URL and the navigation address are replaced; data must not be null,
            // since its URL is read directly.
            AvatarImageView.Url = data.ProfileImageUrl;
            Address = address;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            AvatarImageView.Size = Vector2.one * AvatarSize;

            if (label != null)
                label.Active = Height >= PreferredHeight;

            if (label == null || !label.Active)
            {
                AvatarImageView.Center = Size * 0.5f;
            }
            else
            {
                // Avatar, 8-pixel gap and label form one block centred vertically; at 114 high
                // with a 24-pixel label the block is 104, leaving 5 pixels above it.
                var contentHeight = Label.Height + AvatarImageView.Height + 8f;

                AvatarImageView.Top = (Height - contentHeight) * 0.5f;
                Label.Top = AvatarImageView.Bottom + 8f;

                Label.TrimWidth();
                Label.Width = Mathf.Min(label.Width, Width);

                AvatarImageView.CenterX = Label.CenterX = Width * 0.5f;
            }

            SelectionView.Center = AvatarImageView.Center;
        }

        protected override void SelectionChanged()
        {
            base.SelectionChanged();
            SelectionView.Active = Selected;

            // Only the label colour changes; the avatar is not tinted.
            if (HasLabel) Label.Color = Selected ? SelectTextColor : DefaultTextColor;
        }

        protected virtual UIView CreateSelectionView()
        {
            var result = UIView.Create<UIView>(transform, "selectionView");

            // A 78-pixel circle, slightly larger than the 72-pixel avatar, drawn behind it as
            // first sibling.
            result.Size = new Vector2(78f, 78f);
            result.BackgroundColor = SelectBackgroundColor;
            result.SetCornerRadius(float.MaxValue);
            result.Active = false;
            result.SetAsFirstSibling();

            return result;
        }
    }
}
