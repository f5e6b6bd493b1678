/*
 * Shows an author credit: a muted uppercase "by" label, then a pill-shaped button holding a round
 * avatar, the user name and, when clickable, a chevron. SetData fills in the avatar address and
 * the name, and SetClickAction turns the button on or off. Both recompute the width through
 * TrimSize, and LayoutChildren then places the children left to right. The width depends on the
 * label texts, so TrimSize has to run after any change to the texts or the icon.
 */
using System;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Content.ContainerViews.DetailPage.Widgets
{
    public class AuthorAttributeView : UIView
    {
        private const string PlaceholderIconPath = "Images/avatar-placeholder";
        private const string ButtonIconPath = "Images/Design3/icon-chevron";
        private const float ImageSize = 48;

        /// <summary>
        /// Shared by all instances and loaded the first time one initializes; it is shown until the
        /// avatar address loads.
        /// </summary>
        private static Texture2D avatarPlaceholder;
        
        private UILabel byLabel;
        private UIView buttonBorder;
        private UICachedRawImageView avatarImage;
        private UILabel username;
        private UIImage buttonIcon;
        private Button buttonComponent;
        private Action onClick;

        /// <summary>
        /// Returns the button only while it accepts clicks and null otherwise, so outside code sees
        /// no button for an author that cannot be clicked.
        /// </summary>
        public Button ButtonComponent => !buttonComponent.interactable ? null : buttonComponent;

        public bool Interactable => buttonComponent.interactable;

        /// <summary>
        /// Null input throws. Unlike SetClickAction, this lays out the children right after
        /// resizing.
        /// </summary>
        public void SetData(CreatedByViewModel data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            avatarImage.Url = data.ProfileImageUrl;
            username.Text = data.UserName;
            TrimSize();
            NeedsLayoutChildren = true;
            LayoutChildrenIfNeeded();
        }

        /// <summary>
        /// A null action disables the button, hides the chevron and makes the pill background
        /// clear; any other action turns all three on. The action is stored in a field, not added
        /// as a listener, so each call replaces the previous action.
        /// </summary>
        public void SetClickAction(Action action)
        {
            onClick = action;
            var buttonActive = action != null;
            buttonBorder.BackgroundColor = buttonActive ? Colors.Design3.Background.Canvas : Colors.Clear;
            buttonComponent.interactable = buttonActive;
            buttonIcon.Active = buttonActive;
            buttonBorder.AddComponent<MouseOverPointer>();
            TrimSize();
            NeedsLayoutChildren = true;
        }
        
        protected override void Initialize()
        {
            base.Initialize();

            if (avatarPlaceholder == null)
            {
                avatarPlaceholder = Resources.Load<Texture2D>(PlaceholderIconPath);
            }
            
            byLabel = LabelFactory.Design3.Create(transform, nameof(byLabel), LabelStyles.Uppercase16Bold,
                Colors.Design3.Text.Muted, I18n.Get("DetailScreenAuthorAttributeBy").ToUpper());
            buttonBorder = UIRect.Create<UIView>(transform, nameof(buttonBorder));
            buttonBorder.BackgroundColor = Colors.Clear;
            buttonBorder.Height = 64;
            buttonBorder.SetCornerRadius(32);
            buttonComponent = buttonBorder.AddComponent<Button>();
            buttonComponent.interactable = false;
            // The listener is added once and reads the field at click time. Its null check means a
            // click does nothing after the action is cleared.
            buttonComponent.onClick.AddListener(() =>
            {
                onClick?.Invoke();
            });
            avatarImage = UIRect.Create<UICachedRawImageView>(buttonBorder.transform,
                nameof(avatarImage));
            avatarImage.Size = new Vector2(ImageSize, ImageSize);
            avatarImage.MaskChildren = true;
            avatarImage.SetCornerRadius(ImageSize / 2);
            avatarImage.Texture = avatarPlaceholder;
            
            username = LabelFactory.Design3.Create(buttonBorder.transform,
                nameof(username), LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
            buttonIcon = UIRect.Create<UIImage>(buttonBorder.transform, nameof(buttonIcon));
            buttonIcon.Size = new Vector2(32, 32);
            buttonIcon.Sprite = Resources.Load<Sprite>(ButtonIconPath);
            buttonIcon.Active = false;
            TrimSize();
        }

        /// <summary>
        /// These gaps match TrimSize: 12 after the label plus the avatar's inset of 8 make the 20
        /// counted there, then 8 before the name and 8 before the chevron. Every child is centered
        /// on the label's vertical middle.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            byLabel.TrimSize();
            byLabel.Left = 0;
            byLabel.CenterY = Height / 2;
            buttonBorder.Left = byLabel.Right + 12;
            buttonBorder.Top = 0;
            buttonBorder.Width = Width - buttonBorder.Left;
            avatarImage.Left = 8;
            avatarImage.CenterY = byLabel.CenterY;
            username.TrimSize();
            username.Left = avatarImage.Right + 8;
            username.CenterY = byLabel.CenterY;
            buttonIcon.Left = username.Right + 8;
            buttonIcon.CenterY = byLabel.CenterY;
        }
        
        /// <summary>
        /// Height is fixed at 64. For a label 40 wide and a name 100 wide, the width is 40 + 20 +
        /// 48 + 8 + 100 + 16 = 232; an active chevron 32 wide adds 40, giving 272.
        /// </summary>
        private void TrimSize()
        {
            Height = 64;
            Width = byLabel.GetTrimmedSize().x + 20 + ImageSize + 8 + username.GetTrimmedSize().x + 16;
            if (buttonIcon.Active)
            {
                Width += buttonIcon.Width + 8;
            }
        }
    }
}
