/*
 * Shows career progress during a training. A badge shows the current level, a static fill shows
 * experience held before the ride, and a second fill with a "+N XP" label shows experience gained
 * in the given sessions. Init captures the starting experience and levels. A one-second update
 * then re-sums the sessions and redraws only when the rounded gain changes. Once the total passes
 * the next level's threshold, it moves to the new level and hides the static fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Common;
using Sydenor.Backend.Training.Customization;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Career
{
    public class CareerWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableMock
    {
        private readonly LevelBadge levelBadge;
        private readonly VisualElement progressFill;
        private readonly VisualElement initialProgressFill;
        private readonly Label progressInfo;
        private HashSet<CareerTrainingSession> trainingSessions;
        private CareerManager careerManager;
        /// <summary>
        /// Lower bound for the gain fill, as a fraction of the level, so any gain draws at least
        /// MinimalVisualGain past the starting fill. After a level-up it becomes MinimalVisualGain
        /// alone.
        /// </summary>
        private float minimalVisualProgress = 0;
        private const float MinimalVisualGain = 0.0185f;
        private int initialExperience;
        /// <summary>
        /// Starts at 0, so the SparseUpdate call at the end of Init, with no gain yet, returns
        /// early and the gain fill keeps its zero width.
        /// </summary>
        private int experienceOnLastUpdate;
        private CareerLevelViewModel currentLevel;
        private CareerLevelViewModel nextLevel;
        private bool IsMaxLevel => nextLevel == null;

        public CareerWidget(VisualElement root) : base(root)
        {
            levelBadge = root.AssertQ<LevelBadge>("LevelBadge");
            initialProgressFill = root.AssertQ("InitialProgressFill");
            progressFill = root.AssertQ("ProgressFill");
            progressInfo = root.AssertQ<Label>("ProgressInfo");
            
            
            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromSeconds(1));
        }

        public void Init(HashSet<CareerTrainingSession> sessions, CareerManager manager)
        {
            trainingSessions = sessions;
            careerManager = manager;

            progressInfo.text = "+0 XP";
            progressFill.style.width = new Length(0, LengthUnit.Percent);
            
            initialExperience = careerManager.GetCareerInfo().ExperienceOverall;
            UpdateLevels(initialExperience);
            
            if (IsMaxLevel)
            {
                progressFill.SetDisplay(false);
                initialProgressFill.style.width = new Length(100f, LengthUnit.Percent);
                
            }
            else
            {
                // Example: a level at 1000, the next at 2000 and a start of 1250 give 0.25, a 25%
                // static fill and a minimum gain fill of 0.2685.
                float initialProgress = (float) (initialExperience - currentLevel.Experience) / (nextLevel.Experience - currentLevel.Experience);
                initialProgressFill.style.width = new Length(initialProgress * 100, LengthUnit.Percent);
                minimalVisualProgress = initialProgress + MinimalVisualGain; 
            }

            SparseUpdate();
        }
            
        private void SparseUpdate()
        {
            if (careerManager == null)
            {
                return;
            }
            
            int experience = RoundedExperience;
            int totalExperience = initialExperience + experience;
            if (experience == experienceOnLastUpdate)
            {
                return;
            }
            experienceOnLastUpdate = experience;
            progressInfo.text = $"+{experience} XP";
                        
            // Changed level
            if (nextLevel?.Experience < totalExperience)
            {
                UpdateLevels(totalExperience);
                initialProgressFill.SetDisplay(false);
                minimalVisualProgress = MinimalVisualGain;
            }

            if (IsMaxLevel)
            {
                // True only if max level was reached during this ride; a widget that started at
                // max keeps the gain fill hidden by Init.
                if (initialExperience < currentLevel.Experience)
                {
                    progressFill.style.width = new Length(100, LengthUnit.Percent);
                }

                return;
            }
            
            if (currentLevel == null)
            {
                return;
            }
            
            // Update progress
            float xpInLevel = nextLevel.Experience - currentLevel.Experience;
            float progressXpPart = (totalExperience - currentLevel.Experience) / xpInLevel;
            // Width is measured from the level's start, so it covers the static part plus the
            // gain. In the example above with 10 XP gained, 0.26 is below 0.2685, so 26.85% is
            // drawn.
            progressFill.style.width = new Length((UnityEngine.Mathf.Max(progressXpPart, minimalVisualProgress)) * 100 , LengthUnit.Percent);
        }

        private void UpdateLevels(int experience)
        {
            currentLevel = careerManager.GetLevelByExperienceViewModel(experience);
            nextLevel = careerManager.GetNextLevelByExperienceViewModel(experience);
            levelBadge.SetLevel(currentLevel);
        }

        /// <summary>
        /// Fixed preview values that ignore variant; without Init, careerManager stays null, so the
        /// periodic update returns at once and these values stay.
        /// </summary>
        public void MockInit(RideScreenVariant variant)
        {
            progressInfo.text = "+0 XP";
            progressFill.SetDisplay(false);
            initialProgressFill.style.width = new Length(25f, LengthUnit.Percent);
        }

        private int RoundedExperience => CareerHelper.RoundExperience(trainingSessions.Sum(s => s.Experience));
    }
}
