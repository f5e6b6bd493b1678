/*
 * An abstract, clickable timeline row 120 px high. It holds a level icon, an experience view and
 * one-pixel separators at the top and bottom. SetState stores the completed, current and
 * in-progress flags and then calls the virtual UpdateState, which subclasses extend. From those
 * flags it derives the icon's opacity and the experience color. Subclasses supply the separator
 * color and can add right-aligned value labels with CreateValueLabel and format dates with
 * FormatDate.
 */
using Sydenor.Backend.Career;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Workout.Common;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Career.Timeline
{
    public abstract class BaseCareerTimelineLevelView : UIButton
    {
        #region Constants

        protected const float ReferenceHeight = 120;

        #endregion Constants

        #region Fields

        protected UICachedRawImageView levelIcon;
        protected ExperienceView experienceView;
        protected UIView topSeparatorView;
        protected UIView bottomSeparatorView;

        /// <summary>
        /// These flags stay false until SetState is called. UpdateState and subclass overrides read
        /// them.
        /// </summary>
        protected bool isCompleted;
        protected bool isCurrent;
        protected bool isInProgress;

        #endregion Fields

        #region Properties

        public bool TopSeparatorHidden
        {
            get => topSeparatorView.Hidden;
            set => topSeparatorView.Hidden = value;
        }

        public bool BottomSeparatorHidden
        {
            get => bottomSeparatorView.Hidden;
            set => bottomSeparatorView.Hidden = value;
        }

        /// <summary>
        /// Whether a MouseOverPointer component is present is the state itself. The setter adds one
        /// only when it is absent and removes it only when it is present, so setting the same value
        /// twice changes nothing.
        /// </summary>
        public bool HasMouseOverPointer
        {
            get => GetComponent<MouseOverPointer>() != null;

            set
            {
                var mouseOverPointer = GetComponent<MouseOverPointer>();
                if (value)
                {
                    if (mouseOverPointer == null)
                    {
                        AddComponent<MouseOverPointer>();
                    }
                }
                else
                {
                    if (mouseOverPointer != null)
                    {
                        Destroy(mouseOverPointer);
                    }
                }
            }
        }

        #endregion Properties

        #region UI Creation

        protected override void Initialize()
        {
            base.Initialize();

            Height = ReferenceHeight;
            BackgroundColor = Colors.Clear;

            levelIcon = Create<UICachedRawImageView>(transform);
            levelIcon.name = nameof(levelIcon);
            levelIcon.Size = new Vector2(60, 60);
            // The icon is repainted on each load using the state flags current at that moment.
            levelIcon.Loaded = UpdateLevelIconColor;

            experienceView = Create<ExperienceView>(transform);
            experienceView.Space = 16;

            topSeparatorView = Create<UIView>(transform);
            topSeparatorView.name = nameof(topSeparatorView);
            // GetSeparatorColor is abstract and is called from inside base.Initialize. An override
            // therefore runs before the subclass's own Initialize code.
            topSeparatorView.BackgroundColor = GetSeparatorColor();
            topSeparatorView.Height = 1;

            bottomSeparatorView = Create<UIView>(transform);
            bottomSeparatorView.name = nameof(bottomSeparatorView);
            bottomSeparatorView.BackgroundColor = GetSeparatorColor();
            bottomSeparatorView.Height = 1;
        }

        public void SetState(bool completed, bool currentLevel, bool inProgress)
        {
            // The flags are stored before UpdateState runs, so both this class and any override
            // see the new values.
            isCompleted = completed;
            isCurrent = currentLevel;
            isInProgress = inProgress;

            UpdateState();
        }

        public void SetLevelIcon(string url)
        {
            levelIcon.Url = url;
            // A newly set URL is normally not loaded, so the icon is blanked until Loaded repaints
            // it.
            UpdateLevelIconColor();
        }

        public void SetExperience(int experience)
        {
            experienceView.Set(experience);
            NeedsLayoutChildren = true;
        }

        public void SetExperience(int experienceStart, int experienceEnd)
        {
            // The range form passes both the start and the end amount to the experience view. Like
            // the single-value form, it requests a layout pass because the width may change.
            experienceView.SetExperienceRange(experienceStart, experienceEnd);
            NeedsLayoutChildren = true;
        }

        protected virtual void UpdateState()
        {
            UpdateLevelIconColor();
            UpdateExperienceViewColor();
        }

        protected abstract Color GetSeparatorColor();

        #endregion UI Creation

        #region UI layout

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The icon's center is at x 60, so the 60 x 60 icon spans 30 to 90 and is centered
            // vertically.
            levelIcon.Center = new Vector2(60, Height / 2);

            topSeparatorView.Width = Width;
            topSeparatorView.Left = 0;
            topSeparatorView.Top = 0;
            // Both separators span the full width. One lies on the top edge and the other on the
            // bottom edge.
            bottomSeparatorView.Width = Width;
            bottomSeparatorView.Left = 0;
            bottomSeparatorView.Bottom = Height;
        }

        #endregion UI layout

        protected UILabel CreateValueLabel()
        {
            var label = LabelFactory.Design3.Create(
                transform, 
                "value",
                LabelStyles.Text24Bold,
                Colors.Design3.Text.Default
            );
            // Text wraps horizontally, anything past the box height is cut off, and the text is
            // right-aligned.
            label.HorizontalOverflow = HorizontalWrapMode.Wrap;
            label.VerticalOverflow = VerticalWrapMode.Truncate;
            label.Alignment = TextAnchor.MiddleRight;
            return label;
        }

        protected string FormatDate(System.DateTime dateTimeUtc)
        {
            return CareerHelper.FormatDate(dateTimeUtc);
        }

        /// <summary>
        /// A loaded icon is fully opaque white if the level is completed or current, and white at
        /// 48% alpha otherwise. An icon that is not loaded is cleared and painted in the background
        /// color, which Initialize sets to clear.
        /// </summary>
        private void UpdateLevelIconColor()
        {
            if (levelIcon.IsLoaded)
            {
                if (isCompleted || isCurrent)
                {
                    levelIcon.Color = Color.white;
                }
                else
                {
                    levelIcon.Color = new Color(1, 1, 1, 0.48f);
                }
            }
            else
            {
                levelIcon.Texture = null;
                levelIcon.Color = BackgroundColor;
            }
        }

        /// <summary>
        /// Completed and current gives jonquil, and completed alone gives white. Any level that is
        /// not completed gets 40% white, even if it is current. The in-progress flag does not
        /// affect this color.
        /// </summary>
        private void UpdateExperienceViewColor()
        {
            if (isCompleted)
            {
                if (isCurrent)
                {
                    experienceView.SetColor(Colors.Workouts.Jonquil);
                }
                else
                {
                    experienceView.SetColor(Colors.Workouts.White);
                }
            }
            else
            {
                experienceView.SetColor(Colors.Workouts.White40);
            }
        }
    }
}
