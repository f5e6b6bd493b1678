/*
 * Lays out one 1600 px wide timeline row for a main career level: the name from x 120, the
 * experience view in the middle, and the date range and unfold icon at the right edge. The base
 * flags, plus isNextLevel and IsUnfolded, decide the colors and which parts are visible. Unfolding
 * hides the experience, date, icon and bottom separator. A caller can read
 * GetPreferredExperienceViewRight and pass a shared value to SetExperienceViewRight so several
 * rows use the same experience edge.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Career.Timeline
{
    public class CareerTimelineMainLevelView : BaseCareerTimelineLevelView
    {
        #region Constants

        private const float ReferenceWidth = 1600;

        private const string UnfoldIconPath = "Images/Design3/icon-unfold";

        #endregion Constants

        public bool IsUnfolded { get; private set; }

        #region Fields

        private UILabel levelNameLabel;
        private UILabel dateLabel;
        private UIImage unfoldIcon;

        /// <summary>
        /// A value of 0 means no edge has been set, and layout then falls back to
        /// GetPreferredExperienceViewRight.
        /// </summary>
        private float experienceViewRight;
        private float minDateLabelWidth;

        private bool isNextLevel;

        #endregion Fields

        #region UI creation

        protected override void Initialize()
        {
            base.Initialize();

            Width = ReferenceWidth;

            levelNameLabel = LabelFactory.Design3.Create(
                transform,
                nameof(levelNameLabel),
                LabelStyles.Text28Bold,
                Colors.Design3.Text.Default
            );
            levelNameLabel.HorizontalOverflow = HorizontalWrapMode.Wrap;
            levelNameLabel.VerticalOverflow = VerticalWrapMode.Truncate;
            levelNameLabel.Alignment = TextAnchor.MiddleLeft;

            dateLabel = CreateValueLabel();
            dateLabel.Color = Colors.Workouts.White40;
            dateLabel.name = nameof(dateLabel);
            // This is measured once, right after the label is created, using a sample range. It
            // gives the date column a minimum width even before SetDate is called.
            minDateLabelWidth = GetMinDateLabelWidth();

            unfoldIcon = Create<UIImage>(transform);
            unfoldIcon.name = nameof(unfoldIcon);
            unfoldIcon.Sprite = Resources.Load<Sprite>(UnfoldIconPath);
            unfoldIcon.Size = new Vector2(32, 32);

            // With every flag still false, this hides the experience view, date and icon and shows
            // the name at 40% white.
            UpdateState();
        }

        public void SetUnfolded(bool unfolded)
        {
            IsUnfolded = unfolded;
            UpdateState();
        }

        public void SetState(bool completed, bool currentLevel, bool inProgress, bool nextLevel)
        {
            // isNextLevel is stored before the base SetState calls UpdateState, so the override
            // sees it.
            isNextLevel = nextLevel;
            SetState(completed, currentLevel, inProgress);
        }

        public void SetLevelName(string levelName)
        {
            levelNameLabel.Text = levelName;
            NeedsLayoutChildren = true;
        }

        public void SetDate(System.DateTime dateStartUtc, System.DateTime dateEndUtc)
        {
            dateLabel.Text = FormatDateRange(dateStartUtc, dateEndUtc);
            dateLabel.TrimSize();
            NeedsLayoutChildren = true;
        }

        public float GetPreferredExperienceViewRight()
        {
            float dateLabelWidth = Mathf.Max(dateLabel.Width, minDateLabelWidth);
            // For example, with a 32 px icon and a 300 px date, this gives 1600 - 32 - 16 - 300 -
            // 56 = 1196.
            return Width - unfoldIcon.Width - 16 - dateLabelWidth - 56;
        }

        public void SetExperienceViewRight(float value)
        {
            // An unchanged value returns early, which avoids an extra layout pass when the same
            // edge is applied again.
            if (experienceViewRight == value)
            {
                return;
            }

            experienceViewRight = value;
            NeedsLayoutChildren = true;
        }

        protected override void UpdateState()
        {
            base.UpdateState();

            // The experience view is shown only while folded, and only for a level that is
            // completed, in progress or next.
            experienceView.Hidden = IsUnfolded || (!isCompleted && !isInProgress && !isNextLevel);
            dateLabel.Hidden = IsUnfolded || !isCompleted;
            unfoldIcon.Hidden = IsUnfolded || !isCompleted;
            bottomSeparatorView.Hidden = IsUnfolded;

            UpdateLevelNameColor();
        }

        protected override Color GetSeparatorColor()
        {
            return Colors.Workouts.White24;
        }

        #endregion UI creation

        #region UI layout

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            unfoldIcon.Right = Width;
            unfoldIcon.CenterY = Height / 2;

            // The date's right edge sits 16 px left of the icon, at 1552 when the width is 1600.
            dateLabel.Right = unfoldIcon.Left - 16;
            dateLabel.CenterY = Height / 2;

            experienceView.TrimSize();

            // A value of 0 marks the edge as unset, so the row computes its own position.
            if (experienceViewRight == 0)
            {
                experienceView.Right = GetPreferredExperienceViewRight();
            }
            else
            {
                experienceView.Right = experienceViewRight;
            }

            experienceView.CenterY = Height / 2;

            float experienceViewLeft = 120;
            // The name may extend to 16 px before the experience view. If the experience view
            // reaches left of x 136, the maximum becomes 0. A shorter name keeps its natural
            // width.
            float levelNameMaxWidth = Mathf.Max(0, experienceView.Left - experienceViewLeft - 16);
            levelNameLabel.TrimSize();
            levelNameLabel.Width = Mathf.Min(levelNameLabel.Width, levelNameMaxWidth);
            levelNameLabel.Left = experienceViewLeft;
            levelNameLabel.CenterY = Height / 2;
        }

        #endregion UI layout

        private void UpdateLevelNameColor()
        {
            if (isCompleted || isCurrent)
            {
                levelNameLabel.Color = Colors.Workouts.White;
            }
            else
            {
                levelNameLabel.Color = Colors.Workouts.White40;
            }
        }

        private string FormatDateRange(System.DateTime dateStartUtc, System.DateTime dateEndUtc)
        {
            return FormatDate(dateStartUtc) + " - " + FormatDate(dateEndUtc);
        }

        /// <summary>
        /// This temporarily swaps in a range built from the current UTC time, measures its trimmed
        /// width, and restores the previous text.
        /// </summary>
        private float GetMinDateLabelWidth()
        {
            var text = dateLabel.Text;
            var now = System.DateTime.UtcNow;
            dateLabel.Text = FormatDateRange(now, now);
            var size = dateLabel.GetTrimmedSize();
            dateLabel.Text = text;
            return size.x;
        }
    }
}
