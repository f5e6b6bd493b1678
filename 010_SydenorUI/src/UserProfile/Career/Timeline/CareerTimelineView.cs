/*
 * Builds the career timeline as a vertical list of main levels, each of which can unfold to show
 * its sublevel rows indented beneath it. SetTimelineData clears old views and turns CareerManager
 * data into MainLevel and Sublevel records with completed, current and in-progress flags. It then
 * creates one view per main level and unfolds those holding the current or the next sublevel.
 * Sublevel views exist only while their main level is unfolded: folding and unfolding destroy or
 * recreate them, request a layout and fire ItemsChanged. LayoutChildren stacks the rows and aligns
 * all main experience views to one right edge, and GetPreferredHeight sums the same rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Levels;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.UserProfile.Career.Timeline {
    public class CareerTimelineView : UIView {

        class MainLevel : BaseLevel {
            public CareerMainLevelData Data;
            public CareerTimelineMainLevelView View;
            /// <summary>
            /// The main level's experience is its first sublevel's, or 0 when it has none; it
            /// serves as the start of a range and as the previous level's end.
            /// </summary>
            public int Experience {
                get {
                    if (Sublevels.Count > 0) {
                        return Sublevels[0].Data.Experience;
                    }
                    return 0;
                }
            }
            /// <summary>
            /// Set when the preceding main level holds the in-progress sublevel.
            /// </summary>
            public bool IsNextLevel;

            public readonly List<Sublevel> Sublevels = new List<Sublevel>();
        }

        class Sublevel : BaseLevel {
            public CareerLevelData Data;
            public CareerTimelineSublevelView View;
        }

        class BaseLevel {
            public bool IsCompleted;
            public bool IsCurrent;
            public bool IsInProgress;
            public CareerLevelCompletionData CompletionData;
        }

        /// <summary>
        /// Records in display order; each owns its view and is rebuilt from scratch by
        /// SetTimelineData.
        /// </summary>
        readonly List<MainLevel> levels = new List<MainLevel>();

        /// <summary>
        /// Fired by fold and unfold only, not by SetTimelineData.
        /// </summary>
        public Action ItemsChanged { get; set; }

        /// <summary>
        /// Clearing must come first because PrepareData appends to levels; views are created after
        /// the flags are computed. If the current sublevel ends one main level, both it and the
        /// next main level unfold.
        /// </summary>
        public void SetTimelineData(CareerManager careerManager) {
            ClearLevels();
            PrepareData(careerManager);
            CreateMainLevelViews();
            for (int i = 0; i < levels.Count; i++) {
                MainLevel level = levels[i];
                if (level.IsCurrent || level.IsInProgress) {
                    UnfoldLevel(i);
                }
            }
            NeedsLayoutChildren = true;
        }

        public void SetPreferredHeight() {
            Height = GetPreferredHeight();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Mirrors LayoutChildren: it adds main rows that have views and adds sublevel rows only
        /// under unfolded mains.
        /// </summary>
        public float GetPreferredHeight() {
            float height = 0f;
            foreach (var level in levels) {
                if (level.View != null) {
                    height += level.View.Height;
                    if (level.View.IsUnfolded) {
                        foreach (var sublevel in level.Sublevels) {
                            if (sublevel.View != null) {
                                height += sublevel.View.Height;
                            }
                        }
                    }
                }
            }
            return height;
        }

        /// <summary>
        /// currentLevelNum counts sublevels across all main levels in order, and -1 leaves levels
        /// empty. With mains of 3 and 2 sublevels and currentLevelNum 3, sublevels 0 to 3 are
        /// completed, 3 (the first of the second main) is current and 4 is in progress.
        /// </summary>
        void PrepareData(CareerManager careerManager) {
            careerManager.GetCurrentLevel(out int currentLevelNum);
            if (currentLevelNum == -1) {
                return;
            }
            List<CareerMainLevelData> mainLevelsData = careerManager.GetMainLevels()?.ToList();
            if (mainLevelsData == null) {
                return;
            }
            int level = 0;
            for (int i = 0; i < mainLevelsData.Count; i++) {
                MainLevel mainLevel = new MainLevel();
                var mainLevelData = mainLevelsData[i];
                mainLevel.Data = mainLevelData;
                mainLevel.CompletionData = careerManager.GetLevelHistory(mainLevelData.Id);
                levels.Add(mainLevel);
                for (int j = 0; j < mainLevel.Data.Sublevels.Count; j++) {
                    Sublevel sublevel = new Sublevel();
                    var sublevelData = mainLevel.Data.Sublevels[j];
                    sublevel.Data = sublevelData;
                    sublevel.CompletionData = careerManager.GetLevelHistory(sublevelData.Id);
                    sublevel.IsCompleted = level <= currentLevelNum;
                    sublevel.IsCurrent = level == currentLevelNum;
                    sublevel.IsInProgress = level == currentLevelNum + 1;
                    mainLevel.Sublevels.Add(sublevel);
                    level++;
                }
            }
            // A main level is completed only if all its sublevels are, so one with no sublevels
            // counts as completed; it is current or in progress if any sublevel is.
            for (int i = 0; i < levels.Count; i++) {
                var mainLevel = levels[i];
                var previousMainLevel = i > 0 ? levels[i - 1] : null;
                mainLevel.IsCompleted = true;
                mainLevel.IsCurrent = false;
                mainLevel.IsInProgress = false;
                mainLevel.IsNextLevel = false;
                for (int j = 0; j < mainLevel.Sublevels.Count; j++) {
                    Sublevel sublevel = mainLevel.Sublevels[j];
                    if (sublevel.IsCompleted == false) {
                        mainLevel.IsCompleted = false;
                    }
                    if (sublevel.IsCurrent) {
                        mainLevel.IsCurrent = true;
                    }
                    if (sublevel.IsInProgress) {
                        mainLevel.IsInProgress = true;
                    }
                }
                if (previousMainLevel?.IsInProgress == true) {
                    mainLevel.IsNextLevel = true;
                }
            }
        }

        void CreateMainLevelViews() {
            for (int i = 0; i < levels.Count; i++) {
                MainLevel level = levels[i];
                CareerTimelineMainLevelView view = GetMainLevelView();
                SetMainLevelView(view, i);
                level.View = view;
            }
        }

        void SetMainLevelView(CareerTimelineMainLevelView view, int index) {
            MainLevel level = levels[index];
            MainLevel nextLevel = index < levels.Count - 1 ? levels[index + 1] : null;
            // Only the first row shows a top separator.
            view.TopSeparatorHidden = index != 0;
            view.SetState(
                level.IsCompleted,
                level.IsCurrent,
                level.IsInProgress,
                level.IsNextLevel
                );
            view.SetLevelIcon(
                level.Data.BadgeData.Url
                );
            view.SetLevelName(
                level.Data.Title
                );
            // A completed main level that has a successor shows the experience range up to the
            // next level and, when both have history, both dates; otherwise it shows only its own
            // experience.
            if (level.IsCompleted && nextLevel != null) {
                view.SetExperience(level.Experience, nextLevel.Experience);
                if (level.CompletionData != null && nextLevel.CompletionData != null) {
                    view.SetDate(level.CompletionData.ReachedAt, nextLevel.CompletionData.ReachedAt);
                }
            } else {
                view.SetExperience(level.Experience);
            }
            // Only completed, non-current main levels toggle; the closure captures index and view,
            // and clearing listeners first leaves just this toggle attached.
            bool active = level.IsCompleted && !level.IsCurrent;
            if (active) {
                view.OnClick.RemoveAllListeners();
                view.OnClick.AddListener(() => {
                    if (view.IsUnfolded) {
                        FoldLevel(index);
                    } else {
                        UnfoldLevel(index);
                    }
                });
            }
            view.HasMouseOverPointer = active;
        }

        void CreateSublevelViews(MainLevel mainLevel) {
            for (int i = 0; i < mainLevel.Sublevels.Count; i++) {
                Sublevel level = mainLevel.Sublevels[i];
                CareerTimelineSublevelView view = GetSublevelView();
                SetSublevelView(view, level, i);
                level.View = view;
            }
        }

        void SetSublevelView(CareerTimelineSublevelView view, Sublevel sublevel, int index) {
            // Each group's first sublevel row hides its top separator.
            view.TopSeparatorHidden = index != 0;
            view.SetState(
                sublevel.IsCompleted,
                sublevel.IsCurrent,
                sublevel.IsInProgress
                );
            view.SetLevelIcon(
                sublevel.Data.BadgeData.Url
                );
            view.SetExperience(
                sublevel.Data.Experience
                );
            if (sublevel.CompletionData != null) {
                // The cast truncates, so 1.9 days becomes 1 and anything under a day becomes 0,
                // shown as "< 1".
                int days = (int)sublevel.CompletionData.Duration.TotalDays;
                view.SetDaysToComplete(days);
                view.SetGainedDate(sublevel.CompletionData.ReachedAt);
            }
        }

        CareerTimelineMainLevelView GetMainLevelView() {
            return Create<CareerTimelineMainLevelView>(transform);
        }

        CareerTimelineSublevelView GetSublevelView() {
            return Create<CareerTimelineSublevelView>(transform);
        }

        /// <summary>
        /// Destroys all row views and empties the records before new data is loaded.
        /// </summary>
        void ClearLevels() {
            foreach (var mainLevel in levels) {
                ClearMainLevel(mainLevel);
            }
            levels.Clear();
        }

        void ClearMainLevel(MainLevel level) {
            if (level.View != null) {
                Destroy(level.View.gameObject);
                level.View = null;
            }
            level.Data = null;
            level.IsCompleted = false;
            level.IsCurrent = false;
            level.IsInProgress = false;
            level.IsNextLevel = false;
            ClearSublevels(level);
        }

        void ClearSublevels(MainLevel mainLevel) {
            foreach (var level in mainLevel.Sublevels) {
                ClearSublevel(level);
            }
            mainLevel.Sublevels.Clear();
        }

        void ClearSublevel(Sublevel level) {
            if (level.View != null) {
                Destroy(level.View.gameObject);
                level.View = null;
            }
            level.Data = null;
            level.IsCompleted = false;
            level.IsCurrent = false;
            level.IsInProgress = false;
        }

        /// <summary>
        /// Removes only the views and keeps the records, so a later unfold can rebuild them.
        /// </summary>
        void DestroySublevelViews(MainLevel mainLevel) {
            foreach (var level in mainLevel.Sublevels) {
                if (level.View != null) {
                    Destroy(level.View.gameObject);
                    level.View = null;
                }
            }
        }

        /// <summary>
        /// Existing sublevel views are destroyed before new ones are created, so repeated unfolds
        /// never duplicate rows.
        /// </summary>
        void UnfoldLevel(int index) {
            if (index >= levels.Count) {
                return;
            }
            MainLevel level = levels[index];
            level.View.SetUnfolded(true);
            DestroySublevelViews(level);
            CreateSublevelViews(level);
            NeedsLayoutChildren = true;
            ItemsChanged?.Invoke();
        }

        void FoldLevel(int index) {
            if (index >= levels.Count) {
                return;
            }
            MainLevel level = levels[index];
            level.View.SetUnfolded(false);
            DestroySublevelViews(level);
            NeedsLayoutChildren = true;
            ItemsChanged?.Invoke();
        }

        /// <summary>
        /// Main rows span the full width from x 0, while sublevel rows are indented 120 and
        /// narrowed by 120, so their right edges match. Each row starts at the previous row's
        /// Bottom.
        /// </summary>
        protected override void LayoutChildren() {
            base.LayoutChildren();
            float y = 0f;
            foreach (var level in levels) {
                CareerTimelineMainLevelView view = level.View;
                if (view == null) {
                    continue;
                }
                view.Width = Width;
                view.Position = new Vector2(0f, y);
                y = view.Bottom;
                if (view.IsUnfolded) {
                    foreach (var sublevel in level.Sublevels) {
                        CareerTimelineSublevelView sublevelView = sublevel.View;
                        if (sublevelView == null) {
                            continue;
                        }
                        sublevelView.Width = Width - 120f;
                        sublevelView.Position = new Vector2(120f, y);
                        y = sublevelView.Bottom;
                    }
                }
            }
            // The shared edge is the smallest preferred right of all main views, so every
            // experience column lines up with the leftmost one.
            float mainLevelExperienceViewRigth = GetMainLevelExperienceViewRigth();
            foreach (var level in levels) {
                level.View?.SetExperienceViewRight(mainLevelExperienceViewRigth);
            }
        }

        /// <summary>
        /// Returns float.MaxValue when no main level has a view.
        /// </summary>
        float GetMainLevelExperienceViewRigth() {
            float result = float.MaxValue;
            foreach (var level in levels) {
                if (level.View != null) {
                    result = Mathf.Min(level.View.GetPreferredExperienceViewRight(), result);
                }
            }
            return result;
        }

        /// <summary>
        /// Buttons are listed in visual order: each main level's button followed by its currently
        /// existing sublevel buttons, which exist only under unfolded main levels.
        /// </summary>
        public List<Button> GetNavigationButtons() {
            List<Button> buttons = new List<Button>();
            foreach (var mainLevel in levels) {
                buttons.Add(mainLevel.View.ButtonComponent);
                if (mainLevel.Sublevels.Count > 0) {
                    buttons.AddRange(mainLevel.Sublevels
                        .Where(l => l.View != null)
                        .Select(l => l.View.ButtonComponent));
                }
            }
            return buttons;
        }
    }
}
