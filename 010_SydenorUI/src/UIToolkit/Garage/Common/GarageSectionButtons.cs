/*
 * Wraps a two-button section bar. It finds the MyGear and Presets buttons under the given root and
 * forwards their clicks to the MyGearClicked and PresetsClicked events. The button matching the
 * passed selection gets the "selected" USS class, once, at construction.
 */
#region

using System;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Analytics;
using UnityEngine.UIElements;

#endregion

namespace Sydenor.UI.UIToolkit.Garage.Common
{
    public class GarageSectionButtons : UitkTemplateScript
    {
        private const string SelectedClass = "selected";

        public event Action MyGearClicked;
        public event Action PresetsClicked;

        public GarageSectionButtons(VisualElement root, GarageSectionButtonType selectedButton) : base(root)
        {
            var myGearButton = root.AssertQ<Button>("MyGearButton");
            var presetsButton = root.AssertQ<Button>("PresetsButton");

            // The events are invoked null-conditionally, so a click with no subscriber does
            // nothing.
            myGearButton.Clicked(() => MyGearClicked?.Invoke());
            presetsButton.Clicked(() => PresetsClicked?.Invoke());

            myGearButton.RemoveFromClassList(SelectedClass);

            // Only the two listed enum values add the class; any other value leaves both buttons
            // unmarked.
            switch (selectedButton)
            {
                case GarageSectionButtonType.MyGear:
                    myGearButton.AddToClassList(SelectedClass);
                    break;
                case GarageSectionButtonType.Presets:
                    presetsButton.AddToClassList(SelectedClass);
                    break;
            }
        }
    }
}
