/*
 * A screen where the user picks whether the drafting widget shows watts or a percentage for one
 * ride-screen variant. LoadViews maps each DraftingUnit to its button and wires the done button.
 * Init stores the variant and callback, gets the customization manager from the IoC container and
 * reads the saved unit. Setup relies on the buttons from LoadViews, so Init has to run after the
 * views are loaded. Choosing a different unit saves it to the manager right away and rebuilds the
 * preview. Done runs the callback and closes; Escape only closes.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using Sydenor.Backend.Training.Customization;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Training.Customization;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Drafting.Customization
{
    public class DraftingWidgetCustomizationScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private IRideScreenCustomizationManager customizationManager;
        private DraftingWidget draftingWidget;
        private Button doneButton;
        private Button wattsSelectButton;
        private Button percentageSelectButton;
        private DraftingUnit selectedUnit;
        private RideScreenVariant rideScreenVariant;
        private Action onChanged;
        /// <summary>
        /// Cleared at the start of LoadViews so that loading the views again does not make Add
        /// throw on duplicate keys.
        /// </summary>
        private readonly Dictionary<DraftingUnit, Button> unitOptions = new Dictionary<DraftingUnit, Button>();

        public override string AnalyticName => "drafting-widget-customization";

        public void Init(RideScreenVariant variant, Action onChangedAction)
        {
            rideScreenVariant = variant;
            onChanged = onChangedAction;
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();
            Setup();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            unitOptions.Clear();
            wattsSelectButton = root.AssertQ<Button>("Watts");
            percentageSelectButton = root.AssertQ<Button>("Percentage");
            unitOptions.Add(DraftingUnit.Watt, wattsSelectButton);
            unitOptions.Add(DraftingUnit.Percent, percentageSelectButton);

            doneButton = root.AssertQ<Button>("DoneButton");
            doneButton.Clicked(Finish);
        }

        private void Setup()
        {
            selectedUnit = customizationManager.GetDraftingWidget(rideScreenVariant).IndicatorUnit;
            SetUpUnitButtons();
            ReloadDrafting();
        }

        /// <summary>
        /// Builds a fresh preview widget over the same element and mock-initialises it for the
        /// current variant, so the preview is redrawn after each unit change.
        /// </summary>
        private void ReloadDrafting()
        {
            draftingWidget = null;
            draftingWidget = new DraftingWidget(root.AssertQ("DraftingWidget"));
            ((ICustomizableMock)draftingWidget).MockInit(rideScreenVariant);
        }


        /// <summary>
        /// Vertical navigation forms a loop: Watts, Percentage, Done, then back to Watts in either
        /// direction.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = doneButton;

            doneButton.Navigation(navigation)
                .Up(percentageSelectButton)
                .Down(wattsSelectButton);

            percentageSelectButton.Navigation(navigation)
                .Up(wattsSelectButton)
                .Down(doneButton);

            wattsSelectButton.Navigation(navigation)
                .Down(percentageSelectButton)
                .Up(doneButton);
        }

        /// <summary>
        /// Closes without invoking onChanged, even though a unit picked earlier has already been
        /// saved to the manager.
        /// </summary>
        public override void OnEscape()
        {
            this.Close();
        }

        private void Finish()
        {
            onChanged?.Invoke();
            Close();
        }

        private void SetUpUnitButtons()
        {
            // Removes the highlight from every button first, so that only the saved unit ends up
            // marked.
            unitOptions.ForEach(unit => unit.Value.RemoveFromClassList("current"));

            SetUpUnitButton(DraftingUnit.Watt);
            SetUpUnitButton(DraftingUnit.Percent);
        }

        private void SetUpUnitButton(DraftingUnit option)
        {
            var unitButton = unitOptions[option];
            if (option == selectedUnit)
            {
                unitButton.AddToClassList("current");
            }

            // The lambda captures option, so each button reports its own unit.
            unitButton.Clicked(() => { OnUnitSelected(option); });
        }

        /// <summary>
        /// Picking the unit that is already selected does nothing. Otherwise the highlight moves,
        /// the choice is saved through the manager's update callback, and the preview is rebuilt.
        /// </summary>
        private void OnUnitSelected(DraftingUnit type)
        {
            if (selectedUnit == type)
                return;

            // Reads the previous selectedUnit, so this must run before selectedUnit is overwritten
            // below.
            unitOptions[selectedUnit]?.RemoveFromClassList("current");
            unitOptions[type]?.AddToClassList("current");

            customizationManager.SetDraftingWidget(rideScreenVariant,
                c => { c.IndicatorUnit = type; });

            selectedUnit = type;
            ReloadDrafting();
        }
    }
}
