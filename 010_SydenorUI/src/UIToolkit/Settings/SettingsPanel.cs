/*
 * Drives the settings screen: a toggle switch picks which of the app, ride, graphics, controls and
 * dev sections is visible, and an optional hint pane describes the hovered or focused setting. The
 * switch's value is what records the active section. SetActiveSection writes a state with a single
 * bit set, and OnSectionSwitchChanged reacts by showing the matching section, clearing the
 * selection and asking the owner to rebuild navigation. Sections report hover and focus through
 * OnItemSelected, which sets SelectedItem and so shows or hides the hint. Set loads training
 * settings, decides whether the graphics tab is offered and then selects the ride tab.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Settings;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Elements;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Analytics;


namespace Sydenor.UI.UIToolkit.Settings {
    public class SettingsPanel : UitkTemplateScript {
        /// <summary>
        /// USS class added to the setting item whose hint is shown, and removed when the selection
        /// moves on.
        /// </summary>
        private const string HoveredItemUssClass = "hovered";

        /// <summary>
        /// The order must match the switch's buttons, because each value is used as the bit and
        /// state index of its button, from App at 0 to Dev at 4.
        /// </summary>
        private enum SettingsSection {
            App,
            Ride,
            Graphics,
            Controls,
            Dev
        }

        /// <summary>
        /// Setting this also hands the same callback to the ride section.
        /// </summary>
        public Action UpdateNavigation {
            get => updateNavigation;
            set {
                updateNavigation = value;
                rideSection.UpdateNavigation = value;
            }
        }


        /// <summary>
        /// Tuple equality compares both the element and the type, so selecting the same item again
        /// does nothing; otherwise the old item loses the hovered class before the hint is shown
        /// for the new one or hidden.
        /// </summary>
        public Tuple<VisualElement, SettingsType> SelectedItem {
            get => selectedItem;
            set {
                if ( Equals( selectedItem, value ) ) {
                    return;
                }
                selectedItem?.Item1.RemoveFromClassList( HoveredItemUssClass );

                this.selectedItem = value;
                // A null selection or SettingsType.Unknown clears the hint pane.
                if ( selectedItem is not null && selectedItem.Item2 != SettingsType.Unknown ) {
                    ShowHint();
                }
                else {
                    HideHint();
                }
            }
        }

        /// <summary>
        /// Whether the graphics tab is offered; it stays true until Set derives it, and both the
        /// cycling and the state-reading code depend on it.
        /// </summary>
        private bool showGraphicsSection = true;

        public SettingsPanel( VisualElement root, SettingsController controller, Action onBackButtonClicked = null, bool showHints = false ) : base( root ) {
            this.controller = controller;
            VisualElement content = root.Q<VisualElement>( "Content" );
            backButton = root.AssertQ<Button>( "BackButton" );
            // The back button is shown only when a handler is given.
            backButton.SetDisplay( onBackButtonClicked != null );
            backButton.Clicked( () => onBackButtonClicked?.Invoke() );

            hintsScrollView = root.AssertQ<ScrollView>( "HintsScrollView" );
            hintsContainer = hintsScrollView.AssertQ( "HintsContainer" );
            hintsTitle = hintsContainer.AssertQ<Label>( "Title" );
            hintsDescription = hintsContainer.AssertQ<Label>( "Description" );
            hintsImage = hintsContainer.AssertQ<BasicRemoteImage>( "Image" );

            generalSection = new GeneralSection( root.AssertQ( "GeneralSection" ) );
            rideSection = new RideSection( root.AssertQ( "RideSection" ) );
            graphicsSection = new GraphicsSection( root.AssertQ( "GraphicsSection" ) );
            controlsSection = new ControlsSection( root.AssertQ( "ControlsSection" ) );
            devSection = new DevSection( root.AssertQ( "DevSection" ) );


            sectionSwitch = root.AssertQ<ToggleButtonGroup>( "Switch" );
            // Every change of the switch, whether from a click or from SetActiveSection, goes
            // through OnSectionSwitchChanged, which shows and hides the section objects created
            // above.
            sectionSwitch.RegisterValueChangedCallback( evt => OnSectionSwitchChanged( evt.newValue ) );

            // These USS classes decide whether the switch shows its dev and remote-control
            // buttons.
            sectionSwitch.EnableInClassList( "show-dev-section", controller.ShowDevSection );
            sectionSwitch.EnableInClassList( "show-control-section", controller.ShowRemoteControlSection );
            SetActiveSection( SettingsSection.App );

            generalSection.Init( controller );
            rideSection.Init( controller );
            graphicsSection.Init( controller );
            controlsSection.Init( controller );
            devSection.Init( controller );

            // Focus is not handed on to a child button, so the group itself keeps focus and a
            // Submit press cycles sections instead of pressing one button.
            sectionSwitch.delegatesFocus = false;
            sectionSwitch.RegisterCallback<NavigationSubmitEvent>( evt => {
                ToggleSection();
                evt.StopPropagation();
            } );

            // When hints are off, the hide-hint class hides the pane and the sections' selection
            // callbacks stay unset.
            canShowHints = showHints;
            content.EnableInClassList( "hide-hint", !canShowHints );

            if ( canShowHints ) {
                // Uses visible rather than display, so the pane keeps its layout space while it is
                // empty.
                hintsContainer.visible = false;
                // The dev section is not wired here, so its items never show hints.
                generalSection.OnItemSelected = ( item, type ) => { SelectedItem = new Tuple<VisualElement, SettingsType>( item, type ); };
                rideSection.OnItemSelected = ( item, type ) => { SelectedItem = new Tuple<VisualElement, SettingsType>( item, type ); };
                graphicsSection.OnItemSelected = ( item, type ) => { SelectedItem = new Tuple<VisualElement, SettingsType>( item, type ); };
                controlsSection.OnItemSelected = ( item, type ) => { SelectedItem = new Tuple<VisualElement, SettingsType>( item, type ); };
            }
        }

        public void Set( TrainingScreenSettings settings, bool realityLevelModified = false ) {
            generalSection.Set( settings );
            rideSection.Set( settings, realityLevelModified );

            // Graphics settings are offered only for video routes outside focus mode; otherwise
            // the Graphics button is hidden and the focus-mode class is set on the switch.
            showGraphicsSection = settings.IsVideoRoute && !settings.FocusMode;
            sectionSwitch.AssertQ<Button>( "Graphics" ).SetDisplay( showGraphicsSection );
            sectionSwitch.EnableInClassList( "focus-mode", !showGraphicsSection );
            // Loading settings always leaves the Ride tab active.
            SetActiveSection( SettingsSection.Ride );
        }

        public void SelectControlTab() {
            SetActiveSection( SettingsSection.Controls );
        }

        /// <summary>
        /// Re-reads current values into every section except dev.
        /// </summary>
        public void Refresh() {
            generalSection.SetItemValues();
            rideSection.SetItemValues();
            graphicsSection.SetItemValues();
            controlsSection.SetItemValues();
        }

        public void NestedNavigation( INavigationSetup navigation,
            UitkNavigation.NavTarget up = new UitkNavigation.NavTarget(),
            UitkNavigation.NavTarget down = new UitkNavigation.NavTarget(),
            UitkNavigation.NavTarget left = new UitkNavigation.NavTarget(),
            UitkNavigation.NavTarget right = new UitkNavigation.NavTarget() ) {
            // The back button leads down to the switch only while it is displayed.
            if ( backButton.GetDisplay() ) {
                backButton.Navigation( navigation ).Down( sectionSwitch );
            }

            // The switch leads down to the first focusable, displayed element of the active
            // section; left and right come from the caller, and up goes to the back button or to
            // nothing.
            Sydenor.UI.UIToolkit.Settings.SettingsSection currentSection = GetActiveSectionElement();
            sectionSwitch.Navigation( navigation )
                .Left( left ).Right( right )
                .Up( backButton.GetDisplay() ? backButton : null )
                .Down( currentSection.Root.Query().Where( x => x.focusable && x.GetDisplayInHierarchy() ).First() );
            // The section links its own items, with the switch as the way back out.
            currentSection.AutoNestedNavigation( navigation, sectionSwitch );
        }

        /// <summary>
        /// Cycles App, Ride, Graphics if shown, Controls if remote control is on, Dev if on, then
        /// back to App. For example, with graphics hidden, no remote control and dev on, Ride goes
        /// to Dev, and Dev falls to the default, App.
        /// </summary>
        private void ToggleSection() {
            var active = GetActiveSection();
            SettingsSection next = active switch {
                SettingsSection.App => SettingsSection.Ride,
                SettingsSection.Ride when showGraphicsSection => SettingsSection.Graphics,
                SettingsSection.Ride when !showGraphicsSection && controller.ShowRemoteControlSection => SettingsSection.Controls,
                SettingsSection.Ride when !showGraphicsSection && !controller.ShowRemoteControlSection && controller.ShowDevSection => SettingsSection.Dev,
                SettingsSection.Graphics when controller.ShowRemoteControlSection => SettingsSection.Controls,
                SettingsSection.Graphics when !controller.ShowRemoteControlSection && controller.ShowDevSection => SettingsSection.Dev,
                SettingsSection.Controls when controller.ShowDevSection => SettingsSection.Dev,
                _ => SettingsSection.App
            };

            SetActiveSection( next );
        }

        /// <summary>
        /// Returns the first set bit in order; the graphics and dev bits only count when those tabs
        /// are on, and any other state, including no bit set, means App.
        /// </summary>
        private SettingsSection GetActiveSection() {
            ToggleButtonGroupState state = sectionSwitch.value;

            if ( state[0] ) return SettingsSection.App;
            if ( state[1] ) return SettingsSection.Ride;
            if ( showGraphicsSection && state[2] ) return SettingsSection.Graphics;
            if ( state[3] ) return SettingsSection.Controls;
            // state[4] is read only when dev is on, which is the only case where SetActiveSection
            // builds a state with five entries.
            if ( controller.ShowDevSection && state[4] ) return SettingsSection.Dev;

            return SettingsSection.App;
        }

        private Sydenor.UI.UIToolkit.Settings.SettingsSection GetActiveSectionElement() {
            return GetActiveSection() switch {
                SettingsSection.App => generalSection,
                SettingsSection.Ride => rideSection,
                SettingsSection.Graphics => graphicsSection,
                SettingsSection.Controls => controlsSection,
                SettingsSection.Dev => devSection,
                _ => generalSection
            };
        }

        private void SetActiveSection( SettingsSection section ) {
            // Builds a state with one bit set; for example, Controls is 3, so 1UL << 3 = 8 sets
            // only bit 3, in a state of 5 buttons when dev is on and 4 when it is off.
            sectionSwitch.value = new ToggleButtonGroupState( 1UL << (int)section, controller.ShowDevSection ? 5 : 4 );
        }

        private void OnSectionSwitchChanged( ToggleButtonGroupState state ) {
            // Each section's visibility follows its own bit; controls and dev also need their
            // controller flags.
            generalSection.SetDisplay( state[ 0 ] );
            rideSection.SetDisplay( state[ 1 ] );

            graphicsSection.SetDisplay( state[ 2 ] );

            controlsSection.SetDisplay( state[ 3 ] && controller.ShowRemoteControlSection );
            // The analytics event fires whenever bit 3 is set.
            if (state[3]) {
                "settings-panel-remote-controls-mapping-tab-selected".Fire( "remote-controls-mapping-tab-selected" );
            }

            devSection.SetDisplay( controller.ShowDevSection && state[ 4 ] );

            // Clearing the selection removes the previous section's hover highlight and hides its
            // hint.
            SelectedItem = null;
            // Navigation targets depend on the active section, so the owner is asked to rebuild
            // them.
            UpdateNavigation?.Invoke();
        }

        private void ShowHint() {
            // When hints are off or there is no hint data for the setting type, nothing changes,
            // and the item does not get the hovered class.
            if ( !canShowHints || !controller.HintsData.TryGetValue( selectedItem.Item2, out SettingsHintData hint ) ) {
                return;
            }

            selectedItem.Item1.AddToClassList( HoveredItemUssClass );
            hintsTitle.text = hint.Title.ToUpper();
            hintsDescription.text = hint.Description;
            // The image is hidden when the hint has no URL.
            hintsImage.SetDisplay( hint.ImageUrl != null );
            hintsImage.Url = hint.ImageUrl;
            hintsContainer.visible = true;
            // Scrolls back to the top so a new hint starts at its title.
            hintsScrollView.scrollOffset = Vector2.zero;
        }

        /// <summary>
        /// Clears the labels and image so no old content stays behind the hidden pane.
        /// </summary>
        private void HideHint() {
            hintsTitle.text = string.Empty;
            hintsDescription.text = string.Empty;
            hintsImage.SetDisplay( false );
            hintsContainer.visible = false;
        }

        private readonly ToggleButtonGroup sectionSwitch;
        private readonly Button backButton;
        private readonly GeneralSection generalSection;
        private readonly RideSection rideSection;
        private readonly GraphicsSection graphicsSection;
        private readonly ControlsSection controlsSection;
        private readonly DevSection devSection;

        private readonly ScrollView hintsScrollView;
        private readonly VisualElement hintsContainer;
        private readonly Label hintsTitle;
        private readonly Label hintsDescription;
        private readonly BasicRemoteImage hintsImage;

        private readonly SettingsController controller;
        private Action updateNavigation;
        /// <summary>
        /// Fixed at construction from showHints.
        /// </summary>
        private readonly bool canShowHints;

        private Tuple<VisualElement, SettingsType> selectedItem;
    }
}
