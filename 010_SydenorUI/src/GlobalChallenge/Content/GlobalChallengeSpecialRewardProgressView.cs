/*
 * Draws a rounded pill with one badge icon per challenge stage, a check mark over each completed
 * stage, and a "completed / total" label on the right. Set rebuilds the icons and the label text.
 * SetPreferredSize measures from the current icon count, so it gives the right size after Set.
 * LayoutChildren positions the icons and the label within whatever size the view has.
 */
using System.Collections.Generic;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using Colors = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.GlobalChallenge.Content
{
    public class GlobalChallengeSpecialRewardProgressView : UIView
    {
        /// <summary>
        /// Parallel lists: index i in both belongs to stage i. ClearIcons relies on their equal
        /// length, which Set keeps by adding in pairs.
        /// </summary>
        private readonly List<UICachedRawImageView> stageIcons = new List<UICachedRawImageView>();
        private readonly List<UIImage> stageCompletedIcons = new List<UIImage>();

        private UILabel progressLabel;
        
        private const int StageIconSize = 56;
        private const int StageCompletedIconSize = 24;
        
        private const int PreferredHeight = 104;

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Design3.Background.Canvas;           
            
            progressLabel = LabelFactory.Design3.Create(transform, "progressLabel", LabelStyles.Text28Bold, Colors.Design3.Text.Muted);
            progressLabel.RichText = true;
            progressLabel.Alignment = TextAnchor.MiddleCenter;
            progressLabel.Size = new Vector2(66f, 34f);
            progressLabel.EnableWordWrapping = false;
        }

        /// <summary>
        /// An icon starts transparent and dimmed to 0.24 alpha. It turns white once its badge image
        /// loads, and stages listed in completedStageIndexes are raised to full alpha.
        /// </summary>
        public void Set(List<GlobalChallengeStageData> stages, List<int> completedStageIndexes)
        {
            ClearIcons();
            
            for (int i = 0; i < stages.Count; i++)
            {
                UICachedRawImageView stageIcon = UIRect.Create<UICachedRawImageView>(transform, $"stageIcon{i}");
                stageIcon.Size = new Vector2(StageIconSize, StageIconSize);
                stageIcon.Alpha = 0.24f;
                stageIcon.Color = Colors.Clear;
                stageIcon.Loaded += () =>
                {
                    stageIcon.Color = Colors.White;
                };
                stageIcon.Url = stages[i].BadgeUrl;
                stageIcons.Add(stageIcon);

                UIImage stageCompletedIcon = UIRect.Create<UIImage>(transform, $"stageCompletedIcon{i}");
                stageCompletedIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-yes-bold");
                stageCompletedIcon.Size = new Vector2(StageCompletedIconSize, StageCompletedIconSize);
                stageCompletedIcon.Color = Colors.Design3.NonContextual.JonquilYellow.Default;
                stageCompletedIcon.Hidden = true;
                stageCompletedIcons.Add(stageCompletedIcon);
                
                if (completedStageIndexes.Contains(i))
                {
                    stageIcon.Alpha = 1f;
                    stageCompletedIcon.Active = true;
                }
            }

            string completedCountStr = ColorUtils.ToHexRGB(Colors.Design3.NonContextual.JonquilYellow.Default);
            
            // The completed count is tinted with the same yellow as the check marks, via rich
            // text. With 2 of 5 completed it reads "<color=#…>2</color> / 5". The count is the
            // list length, so repeated indexes each count.
            progressLabel.Text = $"<color=#{completedCountStr}>{completedStageIndexes.Count}</color> / {stages.Count}";
            
            NeedsLayoutChildren = true;
        }

        private void ClearIcons()
        {
            for (int i = 0; i < stageIcons.Count; i++)
            {
                Destroy(stageIcons[i].gameObject);
                Destroy(stageCompletedIcons[i].gameObject);
            }
            
            stageIcons.Clear();
            stageCompletedIcons.Clear();
        }

        public void SetPreferredSize()
        {
            const int edgeMargin = 40;
            const int spacingBetweenRewardIconAndProgressLabel = 40;
            
            float progressWidth = progressLabel.Width + spacingBetweenRewardIconAndProgressLabel;
            // Icons are 56 wide with an 8 gap, framed by 40 on each side. For 3 icons: 40 + 64*3 -
            // 8 + 40 = 264. Adding the 66-wide label and 40 of spacing gives 370 by 104.
            float stageIconsWidth = edgeMargin + (StageIconSize + 8) * stageIcons.Count - 8 + edgeMargin;

            float width = stageIconsWidth + progressWidth;
            
            Size = new Vector2(width, PreferredHeight); 
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // A radius of half the smaller side rounds the ends fully. At height 104 the radius is
            // 52.
            CornerRadius = Vector4.one * (Mathf.Min(Width, Height) / 2f);

            for (int i = 0; i < stageIcons.Count; i++)
            {
                stageIcons[i].Left = 40 + ((StageIconSize + 8) * i);
                stageIcons[i].CenterY = Height / 2f;

                // The 24-unit check mark starts 32 in from the icon's left, so its right edge
                // meets the icon's right edge (32 + 24 = 56), aligned with the icon's top.
                stageCompletedIcons[i].Left = stageIcons[i].Left + 32;
                stageCompletedIcons[i].Top = stageIcons[i].Top;
            }
            
            progressLabel.Right = Width - 40f;
            progressLabel.CenterY = Height / 2f;
        }
    }
}
