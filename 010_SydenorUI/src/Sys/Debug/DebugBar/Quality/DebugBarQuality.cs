/*
 * Displays Unity's current graphics quality settings and lets the user drive the debug overrides
 * of a GraphicsQualityController. SparseUpdate finds the controller lazily through the "UI" game
 * object. Nothing is read until InitUI has copied the controller's toggle states, dropdown option
 * lists and selected indices into this panel. The toggles write to the controller directly. The
 * five selector buttons open a DropdownList over a modal background that covers the whole panel,
 * and DropDownChanged routes the picked index to the matching controller property. Changes that
 * can affect the resolution set a flag, so the next 500 ms tick refreshes the resolution text,
 * while the quality readouts are re-read from QualitySettings on every tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Sys.GraphicQuality;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Sys.Debug.DebugBar.Quality
{
    public class DebugBarQuality : UitkTemplateScript
    {
        const int UpdateIntervalMs = 500;

        /// <summary>
        /// SparseUpdate finds this on first use. The toggle callbacks call it directly, so they
        /// rely on it having been found.
        /// </summary>
        GraphicsQualityController controller;

        readonly Label initLabel;
        readonly VisualElement dataContent;
        
        /// <summary>
        /// Becomes true once InitUI has run. Until then, periodic updates return early.
        /// </summary>
        bool isInit;
        /// <summary>
        /// Set by any change that can move the resolution. The next SparseUpdate consumes it and
        /// clears it.
        /// </summary>
        bool updateResolution;

        readonly Label infoRes;
        readonly Label infoReason;

        readonly Label textureQuality;
        readonly Label shadowQuality;
        readonly Label shadowResolution;
        readonly Label shadowCascade;
        readonly Label shadowDistance;
        readonly Label lod;
        readonly Label aa;
        readonly Label vsync;
        readonly Label anisotropic;
        
        readonly Toggle debugToggle;
        readonly Toggle forceResToggle;
        readonly Button resButton;
        readonly Button textureQualityButton;
        readonly Button shadowQualityButton;
        readonly Button lodButton;
        readonly Button aaButton;
        readonly Toggle vsyncToggle;
        readonly Toggle anisotropicToggle;

        /// <summary>
        /// Holds the option texts for each selector button and is filled by InitUI. A button with
        /// no entry ignores clicks.
        /// </summary>
        readonly Dictionary<Button, List<string>> dropdownOptions = new();
        /// <summary>
        /// Holds the index last chosen by the user or read from the controller for each button.
        /// OpenDropDown uses it as the pre-selection when the list reopens.
        /// </summary>
        readonly Dictionary<Button, int> dropdownSelections = new();

        public DebugBarQuality(VisualElement root) : base(root)
        {
            root.AssertQ<Button>("CloseButton").clicked += root.RemoveFromHierarchy;
            initLabel = root.AssertQ<Label>("InitLabel");
            dataContent = root.AssertQ("DataContent");

            infoRes = dataContent.AssertQ("Info").AssertQ<Label>("Value1");
            infoReason = dataContent.AssertQ("Info").AssertQ<Label>("Value2");
            
            textureQuality = dataContent.AssertQ("TextureQuality").AssertQ<Label>("Value");
            shadowQuality = dataContent.AssertQ("ShadowQuality").AssertQ<Label>("Value");
            shadowResolution = dataContent.AssertQ("ShadowResolution").AssertQ<Label>("Value");
            shadowCascade = dataContent.AssertQ("ShadowCascade").AssertQ<Label>("Value");
            shadowDistance = dataContent.AssertQ("ShadowDistance").AssertQ<Label>("Value");
            lod = dataContent.AssertQ("Lod").AssertQ<Label>("Value");
            aa = dataContent.AssertQ("AA").AssertQ<Label>("Value");
            vsync = dataContent.AssertQ("VSync").AssertQ<Label>("Value");
            anisotropic = dataContent.AssertQ("Anisotropic").AssertQ<Label>("Value");
            
            debugToggle = dataContent.AssertQ("Debug").AssertQ<Toggle>("Toggle");
            forceResToggle = dataContent.AssertQ("ForceRes").AssertQ<Toggle>("Toggle");
            resButton = dataContent.AssertQ("SelectRes").AssertQ<Button>("Button");
            textureQualityButton = dataContent.AssertQ("SelectTextureQuality").AssertQ<Button>("Button");
            shadowQualityButton = dataContent.AssertQ("SelectShadowQuality").AssertQ<Button>("Button");
            lodButton = dataContent.AssertQ("SelectLod").AssertQ<Button>("Button");
            aaButton = dataContent.AssertQ("SelectAA").AssertQ<Button>("Button");
            vsyncToggle = dataContent.AssertQ("SelectVSync").AssertQ<Toggle>("Toggle");
            anisotropicToggle = dataContent.AssertQ("SelectAnisotropic").AssertQ<Toggle>("Toggle");
            
            // Switching debug quality on or off can change the resolution, so the resolution text
            // is flagged for refresh.
            debugToggle.RegisterValueChangedCallback(e =>
            {
                controller.SetDebugQuality(e.newValue);
                UpdateActualGraphicsResolutionTextNextFrame();
            });
            
            forceResToggle.RegisterValueChangedCallback(e =>
            {
                controller.DebugForceLargeResolutionEnabled = e.newValue;
                UpdateActualGraphicsResolutionTextNextFrame();
            });
            
            // The vsync and anisotropic toggles only set the controller. Their readouts pick up
            // the new QualitySettings values on the next tick.
            vsyncToggle.RegisterValueChangedCallback(e =>
            {
                controller.DebugIsVsyncEnabled = e.newValue;
            });
            
            anisotropicToggle.RegisterValueChangedCallback(e =>
            {
                controller.DebugIsAnisotropicEnabled = e.newValue;
            });
            
            resButton.clicked += () => OpenDropDown(resButton);
            textureQualityButton.clicked +=  () => OpenDropDown(textureQualityButton);
            shadowQualityButton.clicked += () => OpenDropDown(shadowQualityButton);
            lodButton.clicked += () => OpenDropDown(lodButton);
            aaButton.clicked += () => OpenDropDown(aaButton);
            
            RegisterUpdateFunc(() => SparseUpdate(), TimeSpan.FromMilliseconds(UpdateIntervalMs));
            // This is the only call that passes init true, so InitUI can run only from the
            // constructor.
            SparseUpdate(init: true);
        }

        /// <summary>
        /// Only sets a flag. The resolution text is refreshed on the next SparseUpdate tick, up to
        /// 500 ms later.
        /// </summary>
        private void UpdateActualGraphicsResolutionTextNextFrame()
        {
            updateResolution = true;
        }
        
        private void OpenDropDown(Button button)
        {
            // Until InitUI has filled the options, clicks do nothing.
            if (!dropdownOptions.TryGetValue(button, out var options))
            {
                return;
            }
            
            // A value of -1 means no pre-selection when nothing is recorded for this button.
            var preSelectedIndex = -1;
            if (dropdownSelections.TryGetValue(button, out var idx))
            {
                preSelectedIndex = idx;
            }

            var dropdown =
                new DropdownList(button, options, preSelectedIndex, 0f);
            // After the choice is applied, the modal background is found by name and removed,
            // which also removes the dropdown it contains.
            dropdown.OnSelect += i =>
            {
                DropDownChanged(button, i);
                Root.Q<VisualElement>("DropdownBackground")?.RemoveFromHierarchy();;
            };
            ShowDropdown(dropdown);
        }
        
        public void ShowDropdown(DropdownList dropdown)
        {
            if (dropdown == null) return;

            // The absolute position and zero insets make the background cover the whole root.
            // Clicking it dismisses the dropdown without a selection.
            var modalBackground = new VisualElement {name = "DropdownBackground"};
            modalBackground.style.position = Position.Absolute;
            modalBackground.style.top = modalBackground.style.bottom = modalBackground.style.left = modalBackground.style.right = 0;
            modalBackground.Clicked(() =>
            {
                modalBackground.RemoveFromHierarchy();
            });
            Root.Add(modalBackground);
            // The dropdown is a child of the background, so removing the background removes both.
            modalBackground.Add(dropdown);

            dropdown.PositioningMode = DropdownList.Positioning.Bellow;
            dropdown.RefreshPlacement();
        }
        
        private void DropDownChanged(Button button, int index)
        {
            // Ignores the selection when the button has no options or no controller has been
            // found.
            if (!dropdownOptions.TryGetValue(button, out var options) || controller == null) return;

            dropdownSelections[button] = index;
            // The caption shows the chosen text. For example, picking index 2 on the LOD button
            // shows options[2] and sets DebugLodBiasIndex to 2.
            button.AssertQ<Label>("Label").text = options[index];
            
            if (button == resButton)
            {
                controller.DebugResolutionIndex = index;
            }
            else if (button == textureQualityButton)
            {
                controller.DebugTextureQualityIndex = index;
            }
            else if (button == shadowQualityButton)
            {
                controller.DebugShadowsQualityIndex = index;
            }
            else if (button == lodButton)
            {
                controller.DebugLodBiasIndex = index;
            }
            else if (button == aaButton)
            {
                controller.DebugAntialiasingIndex = index;
            }

            UpdateActualGraphicsResolutionTextNextFrame();
        }
        
        void SparseUpdate(bool init = false)
        {
            // `is null` bypasses Unity's overloaded equality, so a lookup runs only while no
            // reference is held. The `==` check below also treats a destroyed controller as
            // missing.
            if (controller is null)
            {
                controller = GameObject.Find("UI")?.GetComponent<GraphicsQualityController>();
            }
            
            // Periodic calls pass init false, so they do nothing until InitUI has run.
            if (controller == null || (!isInit && !init))
            {
                return;
            }

            if (init)
            {
                InitUI(controller);
                isInit = true;
            }
            
            if (updateResolution)
            {
                updateResolution = false;
                // Reads the resolution and reason the controller last recorded, showing for
                // example "1920x1080" next to its reason text.
                var resolution = controller.LastResolutionAttempt;
                var reason = controller.LastResolutionAttemptReason;
                infoRes.text = $"{resolution.x}x{resolution.y}";
                infoReason.text = reason;
            }
            
            // Indexes the controller's texture items by masterTextureLimit, so a limit of 1 shows
            // item 1.
            textureQuality.text = controller.DebugTextureQualityItems[QualitySettings.masterTextureLimit];
            // The G format prints the enum value's name.
            shadowQuality.text = $"{QualitySettings.shadows:G}";
            shadowResolution.text= $"{QualitySettings.shadowResolution:G}";
            shadowCascade.text = $"{QualitySettings.shadowCascades}";
            // The "0.#" format keeps at most one decimal and drops a trailing zero, so 40 shows
            // "40" and 1.44 shows "1.4".
            shadowDistance.text = $"{QualitySettings.shadowDistance:0.#}";
            lod.text = $"{QualitySettings.lodBias:0.#}";
            aa.text =$"{QualitySettings.antiAliasing}";
            vsync.text =$"{QualitySettings.vSyncCount}";
            anisotropic.text =$"{QualitySettings.anisotropicFiltering:G}";
        }

        /// <summary>
        /// The parameter shares the field's name and hides the field inside this method.
        /// </summary>
        void InitUI(GraphicsQualityController controller)
        {
            // Values are set without notify so that syncing from the controller does not fire the
            // callbacks, which would call SetDebugQuality and write the same values back.
            debugToggle.SetValueWithoutNotify(controller.QualityMode == GraphicsQualityController.QualityModeEnum.DebugQuality);
            forceResToggle.SetValueWithoutNotify(controller.DebugForceLargeResolutionEnabled);
            vsyncToggle.SetValueWithoutNotify(controller.DebugIsVsyncEnabled);
            anisotropicToggle.SetValueWithoutNotify(controller.DebugIsAnisotropicEnabled);
            
            // Each item list is copied and stored under its button, with the current index beside
            // it, so OpenDropDown can show it with the right pre-selection.
            dropdownOptions[resButton] = controller.DebugResolutionItems.ToList();
            dropdownSelections[resButton] = controller.DebugResolutionIndex;
            
            dropdownOptions[textureQualityButton] = controller.DebugTextureQualityItems.ToList();
            dropdownSelections[textureQualityButton] = controller.DebugTextureQualityIndex;
            
            dropdownOptions[shadowQualityButton] = controller.DebugShadowsQualityItems.ToList();
            dropdownSelections[shadowQualityButton] = controller.DebugShadowsQualityIndex;
            
            dropdownOptions[lodButton] = controller.DebugLodBiasItems.ToList();
            dropdownSelections[lodButton] = controller.DebugLodBiasIndex;

            dropdownOptions[aaButton] = controller.DebugAntialiasingItems.ToList();
            dropdownSelections[aaButton] = controller.DebugAntialiasingIndex;

            // A placeholder until a resolution change fills in the reason.
            infoReason.text = "---";
        }
    }
}
