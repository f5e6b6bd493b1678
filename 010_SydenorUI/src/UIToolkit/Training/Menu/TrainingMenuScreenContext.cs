/*
 * Describes which entries a training menu screen offers and how each entry behaves, using one
 * context object that holds a plain button or a toggle per menu entry. Every entry starts hidden,
 * and Display has a private setter, so an entry is shown only by assigning a new instance built
 * with display true. Each entry carries optional delegates that may be left null: a click action,
 * a text override, an enable check and a new-indicator check for buttons, and a getter, a setter
 * and an enable check for toggles.
 */
using System;
using JetBrains.Annotations;

namespace Sydenor.UI.UIToolkit.Training.Menu
{
    public class TrainingMenuScreenContext
    {
        /// <summary>
        /// Each default instance is built with display false, so a menu that assigns nothing here
        /// shows none of these entries.
        /// </summary>
        public TrainingMenuScreenContextButton SettingsButton { get; set; } = new(false);
        public TrainingMenuScreenContextButton PauseButton { get; set; } = new(false);
        public TrainingMenuScreenContextButton ResumeButton { get; set; } = new(false);
        public TrainingMenuScreenContextButton EndButton { get; set; } = new(false);
        public TrainingMenuScreenContextButton SensorsButton { get; set; } = new(false);
        public TrainingMenuScreenContextButton WorkoutTutorialButton { get; set; } = new(false);
        public TrainingMenuScreenContextButton FindRiderButton { get; set; } = new(false);
        public TrainingMenuScreenContextButton CustomizeButton { get; set; } = new(false);
        public TrainingMenuScreenContextButton EditPacePartners { get; set; } = new(false);
        public TrainingMenuScreenContextToggleButton HideInterfaceToggle { get; set; } = new(false);
        public TrainingMenuScreenContextToggleButton FocusModeToggle { get; set; } = new(false);
        public TrainingMenuScreenContextToggleButton DetailedStatsToggle { get; set; } = new(false);
        public TrainingMenuScreenContextToggleButton FollowFirstRiderToggle { get; set; } = new(false);
        public TrainingMenuScreenContextToggleButton MapViewKeepNorthUpToggle { get; set; } = new(false);
    }
    
    public class TrainingMenuScreenContextToggleButton
    {
        /// <summary>
        /// The constructor defaults display to true, the opposite of the hidden instances the
        /// context creates for itself.
        /// </summary>
        public TrainingMenuScreenContextToggleButton(bool display = true)
        {
            Display = display;
        }
        
        /// <summary>
        /// GetValue and SetValue are separate optional delegates, so a toggle may have either one
        /// without the other.
        /// </summary>
        [CanBeNull] public Func<bool> GetValue { get; set; }
        
        [CanBeNull] public Action<bool> SetValue { get; set; }
        
        /// <summary>
        /// Display is fixed once the instance is built; showing or hiding an entry means replacing
        /// the whole object.
        /// </summary>
        public bool Display { get; private set; }
        
        [CanBeNull] public Func<bool> Enable { get; set; }
    }

    public class TrainingMenuScreenContextButton
    {
        /// <summary>
        /// onClick may be passed here or assigned later through OnClick, since both set the same
        /// property.
        /// </summary>
        public TrainingMenuScreenContextButton(bool display = true, Action onClick = null)
        {
            Display = display;
            OnClick = onClick;
        }

        [CanBeNull] public Action OnClick { get; set; }
        [CanBeNull] public string OverrideText { get; set; }

        public bool Display { get; private set; }

        [CanBeNull]
        public Func<bool> Enable { get; set; }
        
        [CanBeNull]
        public Func<bool> ShowNewIndicator { get; set; }
    }
}
