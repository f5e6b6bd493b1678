/*
 * Builds the shared part of a friend tile. Initialize creates the avatar, career badge, name label
 * and a round online-state dot with its label. Set fills these from a FriendTileContainer, and
 * LayoutChildren sizes the labels. Subclasses supply the avatar size and name-label bounds through
 * the abstract getters, and position the children after calling the base layout. Until Set applies
 * the real state, the dot and label show the warning colour and the offline text.
 */
using Sydenor.Backend.Social;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Content.Container;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Avatar;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Tiles;
using PeldaRia.UI;
using PeldaRia.Utils.Units;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Friend.Tiles
{
    public abstract class BaseFriendTileView :  BaseTileView, ISettableTile<FriendTileContainer>
    {
        protected const int OnlineStateIndicatorSize = 16;
        private const int CareerImageSize = 48;
        protected AvatarView avatarImage;
        protected UICachedRawImageView careerLevelImage;
        protected UILabel nameLabel;
        protected UIView onlineStateIndicator;
        protected UILabel onlineStateLabel;

        public FriendTileContainer Data { 
            // The base Data is cast with as, so a value of any other type reads as null here.
            get => base.Data as FriendTileContainer;
            set => base.Data = value; 
        }

        protected override void Initialize()
        {
            base.Initialize();

            backgroundImage.Active = false;
            avatarImage = UIRect.Create<AvatarView>(transform, nameof(avatarImage));
            avatarImage.BorderWidth = 0;
            // GetAvatarSize is called from the base Initialize, so the subclass value must be
            // available before the subclass's own Initialize body runs.
            avatarImage.Size = new Vector2(GetAvatarSize(), GetAvatarSize());
            careerLevelImage = UIRect.Create<UICachedRawImageView>(transform, nameof(careerLevelImage));
            careerLevelImage.Size = new Vector2(CareerImageSize, CareerImageSize);
            nameLabel = LabelFactory.Design3.Create(transform,nameof(nameLabel),LabelStyles.Display40,Common.Consts.Colors.Design3.Text.Default);
            nameLabel.OverflowMode = TextOverflowModes.Ellipsis;
            onlineStateIndicator = UIRect.Create<UIView>(transform,nameof(onlineStateIndicator));
            onlineStateIndicator.MaskChildren = true;
            onlineStateIndicator.Size = new Vector2(OnlineStateIndicatorSize,OnlineStateIndicatorSize);
            // A corner radius of half the side turns the 16×16 square into a circle, and
            // MaskChildren clips to that shape.
            onlineStateIndicator.SetCornerRadius(OnlineStateIndicatorSize / 2f);
            onlineStateIndicator.BackgroundColor = Common.Consts.Colors.Design3.Icon.Warning;
            onlineStateLabel = LabelFactory.Design3.Create(transform, nameof(onlineStateLabel), LabelStyles.Text20, Common.Consts.Colors.Design3.Text.Warning, I18n.Get("FriendOnlineStateOffline"));
        }

        public virtual void Set(FriendTileContainer dataContainer, UnitSystem unitSystem)
        {
            // The model sits two Data levels deep in the container; a null container throws here
            // before any view changes.
            var model = dataContainer.Data.Data;
            SetDetailPageAddress(new FriendDetailScreenAddress(model.FirebaseUid));
            nameLabel.Text = model.UserName;
            avatarImage.Url = model.AvatarUrl;
            careerLevelImage.Url = model.CareerLevel.BadgeUrl; 
            onlineStateLabel.Text = model.OnlineState.State.GetOnlineStateText();
            onlineStateLabel.Color = model.OnlineState.State.GetOnlineStateColor();
            // The dot and the label use the same colour mapping: the active states are positive,
            // and Unknown, Offline and any other state are warning.
            onlineStateIndicator.BackgroundColor = model.OnlineState.State.GetOnlineStateColor();
            // Text and images have changed, so the labels must be re-trimmed and repositioned on
            // the next layout pass.
            NeedsLayoutChildren = true;
        }

        protected abstract int GetAvatarSize();
        protected abstract int GetNameLabelMaxWidth();
        
        protected abstract int GetNameLabelMaxHeight();

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // The name is trimmed to the subclass width and then its height is clamped; the
            // Ellipsis overflow mode set in Initialize handles text that no longer fits.
            nameLabel.TrimSize(GetNameLabelMaxWidth());
            if (nameLabel.Height > GetNameLabelMaxHeight())
                nameLabel.Height = GetNameLabelMaxHeight();
            onlineStateLabel.TrimSize();
        }
    }
}
