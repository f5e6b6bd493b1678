/*
 * Queues ride-screen alerts for finished achievements and reached levels and plays them one at a
 * time as a timed sequence of phases. PushAlert only enqueues. Update starts the next alert once
 * 1.5 s have passed since the previous one was hidden. ShowAlert fills the badge and labels, then
 * waits for the badge image to load, or for a 9 s fallback, before entering phase 1. After that,
 * the end of each CSS transition on the background schedules the next phase until phase 3 hides
 * the alert. The current phase lives only in the background's class list.
 */
using System;
using System.Collections.Generic;
using NLog;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.RideAlert
{
    /// <summary>
    /// ShowAlert picks the level badge when LevelData is non-null and otherwise shows Url as an
    /// achievement badge image.
    /// </summary>
    public struct RideAlertData
    {
        public string PrimaryTextLeft;
        public string PrimaryTextRight;
        public string SecondaryText;
        public CareerLevelViewModel LevelData;
        public string Url;

        /// <summary>
        /// LevelData stays null here, so ShowAlert takes the achievement-badge branch and uses Url.
        /// </summary>
        public static RideAlertData AchievementComplete(CareerAchievementData achievementData)
        {
            return new RideAlertData
            {
                PrimaryTextLeft = I18n.Get("RideScreenAlertAchievementText1"),
                PrimaryTextRight = I18n.Get("RideScreenAlertAchievementText2"),
                SecondaryText = achievementData.Title,
                Url = achievementData.Badge.Url
            };
        }

        /// <summary>
        /// Url stays null here, and the non-null LevelData selects the level badge.
        /// </summary>
        public static RideAlertData LevelReached(CareerLevelViewModel levelData)
        {
            return new RideAlertData
            {
                PrimaryTextLeft = I18n.Get("RideScreenAlertLevelText1"),
                PrimaryTextRight = I18n.Get("RideScreenAlertLevelText2"),
                SecondaryText = levelData.Title,
                LevelData = levelData
            };
        }
    }

    public class RideAlertWidget : UitkTemplateScript
    {
        /// <summary>
        /// Each phase delay counts from the end of the transition into that phase. For an alert
        /// with secondary text, phase 1 lasts 3.5 s, phase 2 lasts 2.2 s and phase 3 lasts 0.9 s
        /// before hiding, and the next alert waits a further 1.5 s.
        /// </summary>
        private const float DelayBetweenAlertsSec = 1.5f;
        private const long DelayOnPhase1MilliSec = 3500;
        private const long DelayOnPhase2MilliSec = 2200;
        private const long DelayOnPhase3MilliSec = 900;
        private const long WaitForImageLoadMilliSec = 9000;

        private const string Phase0ClassName = "phase0";
        private const string Phase1ClassName = "phase1";
        private const string Phase2ClassName = "phase2";
        private const string Phase3ClassName = "phase3";

        private readonly VisualElement background;
        private readonly LottieImage animation;
        private readonly VisualElement badge;
        private readonly BasicRemoteImage achievementBadge;
        private readonly LevelBadge levelBadge;
        private readonly Label leftLabel;
        private readonly Label rightLabel;
        private readonly Label altRightLabel;

        private readonly Queue<RideAlertData> alerts = new();
        /// <summary>
        /// Holds Time.time of the last hide, or float.MaxValue while an alert is showing. The
        /// MaxValue case blocks Update and tells ImageLoaded and StartShowingAnyway that an alert
        /// is waiting to start.
        /// </summary>
        private float lastAlertHidden;

        public RideAlertWidget(VisualElement root) : base(root)
        {
            background = root.AssertQ("Background");
            animation = background.AssertQ<LottieImage>();
            badge = background.AssertQ("Badge");
            achievementBadge = badge.AssertQ<BasicRemoteImage>("AchievementBadge");
            levelBadge = badge.AssertQ<LevelBadge>("LevelBadge");
            leftLabel = badge.AssertQ<Label>("LeftLabel");
            rightLabel = badge.AssertQ<Label>("RightLabel");
            altRightLabel = badge.AssertQ<Label>("AltRightLabel");

            background.RegisterCallback<TransitionEndEvent>(TransitionEnd);

            achievementBadge.ImageLoaded += ImageLoaded;
            levelBadge.ImageLoaded += ImageLoaded;

            // The widget starts hidden in phase 0, so the first transition into phase 1 only
            // happens once ShowAlert has run and an image has loaded.
            SetPhase(0);
            background.SetDisplay(false);
            animation.OnAnimationStop += () => animation.SetDisplay(false);
            animation.SetDisplay(false);

            // Starting from the current time makes even the first alert wait the full gap.
            lastAlertHidden = UnityEngine.Time.time;
        }

        public void PushAlert(RideAlertData data)
        {
            alerts.Enqueue(data);
        }

        protected override void Update()
        {
            // At most one alert is dequeued per frame, and only after the gap since the last hide
            // has elapsed.
            if (alerts.Count > 0 && UnityEngine.Time.time >= lastAlertHidden + DelayBetweenAlertsSec)
            {
                ShowAlert(alerts.Dequeue());
            }
        }

        private void ShowAlert(RideAlertData data)
        {
            lastAlertHidden = float.MaxValue; // We can show alerts indefinitely, start next one manually

            if (data.LevelData != null)
            {
                achievementBadge.SetDisplay(false);
                levelBadge.SetDisplay(true);
                levelBadge.SetLevel(data.LevelData);
            }
            else
            {
                achievementBadge.SetDisplay(true);
                levelBadge.SetDisplay(false);
                achievementBadge.Url = data.Url;
            }

            // PrimaryTextLeft and PrimaryTextRight are upper-cased without a null check, so they
            // must be set, while SecondaryText may be null.
            leftLabel.text = data.PrimaryTextLeft.ToUpper();
            rightLabel.text = data.PrimaryTextRight.ToUpper();
            altRightLabel.text = data.SecondaryText?.ToUpper();

            background.SetDisplay(true);

            // Sometimes image loaded event does not get triggered, making UI not visible
            // This triggers graphics show anyway in case image fails to load
            var job = badge.schedule.Execute(StartShowingAnyway);
            // If ImageLoaded has already moved the phase past 0, the guard in StartShowingAnyway
            // makes this scheduled call do nothing.
            job.ExecuteLater(WaitForImageLoadMilliSec);
        }

        private void TransitionEnd(TransitionEndEvent evt)
        {
            // Transition ends whose target is any other element are ignored, so only the
            // background's own transitions advance the phase.
            if (evt.target != background) return;

            var phase = GetPhase();
            // Phase 1 reacts only to the width transition, and that is also when the Lottie
            // animation starts.
            if (phase == 1 && evt.AffectsProperty("width"))
            {
                // An empty or null secondary label skips phase 2 and goes straight to phase 3.
                background.schedule.Execute(() => SetPhase(string.IsNullOrEmpty(altRightLabel.text) ? 3 : 2)).StartingIn(DelayOnPhase1MilliSec);
                animation.SetDisplay(true);
                animation.Play();
            }
            else if (phase == 2)
            {
                background.schedule.Execute(() => SetPhase(3)).StartingIn(DelayOnPhase2MilliSec);
            }
            else if (phase == 3)
            {
                // Hiding the alert, resetting to phase 0 and recording the time together let
                // Update start the next queued alert 1.5 s later.
                background.schedule.Execute(() =>
                {
                    background.SetDisplay(false);
                    SetPhase(0);
                    lastAlertHidden = UnityEngine.Time.time;
                }).StartingIn(DelayOnPhase3MilliSec);
            }
        }

        private void ImageLoaded()
        {
            // The phase only advances while still at phase 0 with an alert pending. This ignores
            // image events caused by the URL and level being cleared in SetPhase(0), and any load
            // that arrives after the fallback already started the alert.
            if (GetPhase() != 0 || !Mathf.Approximately(lastAlertHidden, float.MaxValue)) return;

            SetPhase(1);
        }

        private void StartShowingAnyway()
        {
            // This uses the same guard as ImageLoaded, so the fallback only fires if nothing has
            // started the alert yet.
            if (GetPhase() != 0 || !Mathf.Approximately(lastAlertHidden, float.MaxValue)) return;

            if (levelBadge.GetDisplay())
            {
                Log.Warn("Ride alert graphics failed to load! [Type: LevelUp, Url: {Image}, Index: {Index}]", levelBadge?.Q<BasicRemoteImage>()?.Url, levelBadge?.LevelIndex);
            }
            else
            {
                Log.Warn("Ride alert graphics failed to load! [Type: Achievement, Url: {Image}, Achievement: {Title}]", achievementBadge.Url, altRightLabel?.text);
            }

            SetPhase(1);
        }

        /// <summary>
        /// Phase 0 clears every phase class and both badge images. Other phases remove only phase0
        /// and add their own class, so earlier phase classes remain; for example, after 1 then 2
        /// both phase1 and phase2 are present.
        /// </summary>
        private void SetPhase(int phase)
        {
            if (phase == 0)
            {
                background.RemoveFromClassList(Phase1ClassName);
                background.RemoveFromClassList(Phase2ClassName);
                background.RemoveFromClassList(Phase3ClassName);
                background.AddToClassList(Phase0ClassName);
                achievementBadge.Url = null;
                levelBadge.SetLevel(null);
            }
            else
            {
                background.RemoveFromClassList(Phase0ClassName);
                if (phase == 1) background.AddToClassList(Phase1ClassName);
                if (phase == 2) background.AddToClassList(Phase2ClassName);
                if (phase == 3) background.AddToClassList(Phase3ClassName);
            }
        }

        /// <summary>
        /// Classes are checked from the highest down, so leftover lower classes don't matter. If no
        /// phase class is present, the result is 1.
        /// </summary>
        private int GetPhase()
        {
            if (background.ClassListContains(Phase3ClassName)) return 3;
            if (background.ClassListContains(Phase2ClassName)) return 2;
            if (background.ClassListContains(Phase1ClassName)) return 1;
            if (background.ClassListContains(Phase0ClassName)) return 0;

            return 1;
        }
    }
}
