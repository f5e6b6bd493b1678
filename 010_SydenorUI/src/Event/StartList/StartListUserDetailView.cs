/*
 * Draws a fixed-height rider header card. It shows an avatar, a country flag and three
 * left-aligned labels over a dark bar that fills the lower half. A rotated, semi-transparent
 * checker image sits inside the bar and is clipped by it. Initialize creates and styles the
 * children once. LayoutChildren positions them in fixed pixel offsets from a forced height of 116.
 * SetUserData fills the labels, flag and avatar from an EventRider and always clears the subtitle.
 */
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Avatar;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Event.StartList
{
    public class StartListUserDetailView : UIView
    {
        /// <summary>
        /// Public so callers can reserve space; LayoutChildren forces the view to this height.
        /// </summary>
        public const int FixedHeight = 116;
        
        private const string CheckerLogoPath = "Images/checker_bw";

        private UIView barView;
        private AvatarView avatarView;
        private UIImage checkerDecorImage;
        private CountryFlagImage flagImage;
        private UILabel userNameLabel;
        private UILabel teamNameLabel;
        private UILabel subTitleLabel;

        protected override void Initialize()
        {
            base.Initialize();

            barView = Create<UIView>(transform, "barView");
            barView.BackgroundColor = Colors.DarkGray;
            // Masking clips children of the bar, which is why the checker image is parented to it
            // below.
            barView.MaskChildren = true;
            
            avatarView = Create<AvatarView>(transform);
            avatarView.Size = new Vector2(100, 100);
            
            // It is parented to barView rather than this view so the bar's mask clips it.
            checkerDecorImage = Create<UIImage>(barView.transform, "checkerDecorImage");
            checkerDecorImage.Sprite = Resources.Load<Sprite>(CheckerLogoPath);
            checkerDecorImage.Size = new Vector2(146, 127);
            // The image is rotated 57 degrees about the z axis and drawn white at 40% alpha, so it
            // reads as a faint decoration.
            checkerDecorImage.transform.Rotate(new Vector3(0, 0, 57));
            checkerDecorImage.ImageComponent.color = new Color(1, 1, 1, 0.4f);
            
            flagImage = Create<CountryFlagImage>(transform, "flagImage");
            flagImage.Size = new Vector2(33, 22);
            
            userNameLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            userNameLabel.name = "userNameLabel";
            userNameLabel.Color = Colors.White;
            userNameLabel.Alignment = TextAnchor.UpperLeft;
            userNameLabel.FontStyle = TMPro.FontStyles.Bold;
            userNameLabel.VerticalOverflow = VerticalWrapMode.Truncate;
            // The name wraps within the label width and is cut off at the label's height rather
            // than growing.
            userNameLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;

            teamNameLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            teamNameLabel.name = "teamNameLabel";
            teamNameLabel.Color = Colors.White;
            teamNameLabel.Alignment = TextAnchor.UpperLeft;
            teamNameLabel.FontStyle = TMPro.FontStyles.Bold;
            teamNameLabel.VerticalOverflow = VerticalWrapMode.Truncate;
            teamNameLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            
            // Unlike the name labels, the subtitle keeps the factory's default overflow settings.
            subTitleLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            subTitleLabel.name = "subTitleLabel";
            subTitleLabel.Color = Colors.Gray;
            subTitleLabel.Alignment = TextAnchor.UpperLeft;
            subTitleLabel.FontStyle = TMPro.FontStyles.Italic;
        }

        protected override void LayoutChildren()
        {
            // The height is forced before half is computed, so half.y is always 58.
            Height = FixedHeight;
        
            var half = new Vector2(Width * 0.5f, Height * 0.5f);

            base.LayoutChildren();

            barView.Width = Width;
            barView.Height = half.y;
            // The bar spans the lower half: its top is at 58 and its height is 58.
            barView.Top = half.y;

            // The horizontal position is tied to the right edge; with Width 400 the checker is
            // placed at x 269.
            checkerDecorImage.Position = new Vector2(Width - 131, half.y);
            
            avatarView.Right = 300;
            avatarView.Bottom = 100;
            avatarView.Left = 10;
            avatarView.Top = 10;

            // The flag sits half its 22-unit height above the bar's top, at y 47 (58 minus 11).
            flagImage.Position = new Vector2(Width - 78, half.y - flagImage.Size.y * 0.5f);
        
            // All three labels share x 120 and a 240 by 19 size, stacked at y 34, 61 and 86.
            const int labelX = 120;
            userNameLabel.Size = new Vector2(240, 19);
            teamNameLabel.Size = userNameLabel.Size;
            subTitleLabel.Size = userNameLabel.Size;
            userNameLabel.Position = new Vector2(labelX, 34);
            teamNameLabel.Position = new Vector2(labelX, 61);
            subTitleLabel.Position = new Vector2(labelX, 86);
        }

        /// <summary>
        /// A team name is trimmed, and a null one stays null. An empty or null jersey colour gives
        /// the placeholder border; otherwise the hex string is parsed by ColorUtils.
        /// </summary>
        public void SetUserData(EventRider data)
        {
            userNameLabel.Text = data.UserName;
            teamNameLabel.Text = data.TeamName?.Trim();
            subTitleLabel.Text = string.Empty;
            flagImage.CountryCode = data.CountryCode;
            avatarView.BorderColor = string.IsNullOrEmpty(data.JerseyColor)
                ? AvatarView.PlaceholderBorderColor
                : ColorUtils.FromHex(data.JerseyColor);
            avatarView.Url = data.AvatarUrl;
        }
    }
}
