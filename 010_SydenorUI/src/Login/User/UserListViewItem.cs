/*
 * Renders one remembered-user tile: avatar, name, and a small round remove button at the top
 * right. Set stores the uid, fills the visuals and adds a remove listener that passes the uid on.
 * LayoutChildren places the other parts relative to the avatar.
 */
using PeldaRia.UI;
using PeldaRia.UI.Animations;
using Sydenor.UI.Common.Avatar;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using UnityEngine;
using PeldaRia.Common;
using System;

namespace Sydenor.UI.Login.User
{
    public class UserListViewItem : UIButton
    {
        public const float DefaultWidth = 124;
        public const float DefaultHeight = 180;
        
        private AvatarView avatar;

        private UILabel userNameLabel;

        public UIButton RemoveButton { get; set; }

        public string FirebaseUid { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Clear;

            avatar = Create<AvatarView>(transform);
            avatar.AllowsMouseOver = true;
            avatar.Size = new Vector2(88, 88);

            RemoveButton = ButtonFactory.CreateTransparent(
                transform, null,
                icon: Resources.Load<Sprite>("Images/Design3/icon-no"), 
                size: Platform.IsMobile ? ButtonSize.Small : ButtonSize.Small,
                style: Common.Factories.ButtonStyle.Round);
            RemoveButton.Image.Size = new Vector2(16, 16);
            RemoveButton.BackgroundColor = Colors.Design3.Background.Inset;
            RemoveButton.Image.Color = Colors.White;
            
            userNameLabel = LabelFactory.Design3.Create(transform, "userNameLabel", LabelStyles.Text20Bold, Colors.White);
            userNameLabel.Alignment = TextAnchor.UpperCenter;
            // Long names shrink between the Text16Bold and Text20Bold font sizes instead of
            // overflowing.
            userNameLabel.EnableAutoSizing = true;
            userNameLabel.FontSizeMin = LabelStyles.Text16Bold.FontSize;
            userNameLabel.FontSizeMax = LabelStyles.Text20Bold.FontSize;
            
            // Fixed tile size of 124 by 180; the name label is later trimmed to this width.
            Size = new Vector2(DefaultWidth, DefaultHeight);
            
            this.SetCornerRadius(16);
        }

        public void Set(string firebaseUid, string userName, string avatarUrl, Color avatarBackgroundColor, Action<string> removeButtonClickedAction)
        {
            FirebaseUid = firebaseUid;
            userNameLabel.Text = userName;
            avatar.Url = avatarUrl;
            avatar.BorderColor = avatarBackgroundColor;
            avatar.BackgroundColor = avatarBackgroundColor;
            // Each call adds another listener, and the lambda reads FirebaseUid at click time, so
            // it passes the uid from the latest Set.
            RemoveButton.OnClick.AddListener(()  => { removeButtonClickedAction.Invoke(FirebaseUid); });
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
        
			// Centres the avatar horizontally, 6 below the top of the tile.
			avatar.Layout(
				0.5f, 0, 	// Pivot
				0.5f, 0,	// Anchor
				0, 6, 		// Position
				0, 0);		// Margin
			RemoveButton.Top = 0;
			// The remove button's right edge sits 6 past the avatar's right edge, overlapping its
			// top corner.
			RemoveButton.Right = avatar.Right + 6;
			userNameLabel.TrimSize(DefaultWidth);
			userNameLabel.CenterX = avatar.CenterX;
			userNameLabel.Width = Width;
			// The name starts 16 below the avatar.
			userNameLabel.Top = avatar.Bottom + 16;
        }
    }
}
