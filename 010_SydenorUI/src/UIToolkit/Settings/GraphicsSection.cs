/*
 * Shows three graphics settings (a graphics quality choice, a video quality choice and a hardware
 * acceleration switch) and sends user changes to the shared SettingsController. The constructor
 * finds the controls by name. Init then fills them from the controller's stored settings and wires
 * the click and change handlers. Both quality choices open a dropdown through the base
 * ShowDropdown and report the picked index back to the controller.
 */
using System.Linq;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Settings
{
    public class GraphicsSection : SettingsSection
    {
        readonly Button graphicsQualityButton;
        readonly Button videoQualityButton;
        readonly Toggle hwAccelerationToggle;

        public GraphicsSection(VisualElement root) : base(root)
        {
            graphicsQualityButton = root.AssertQ<Button>("GraphicsQualityButton");
            videoQualityButton = root.AssertQ<Button>("VideoQualityButton");
            hwAccelerationToggle = root.AssertQ<Toggle>("HwAccelerationToggle");
        }

        public override void Init(SettingsController controller)
        {
            base.Init(controller);

            // Values are written before the toggle's change callback is registered, so loading the
            // stored setting into it at startup does not reach UpdateVideoHwAcceleration.
            SetItemValues();

            graphicsQualityButton.Clicked(() => OpenGraphicsQualityDropdown(graphicsQualityButton));
            videoQualityButton.Clicked(() => OpenVideoQualityDropdown(videoQualityButton));
            hwAccelerationToggle.RegisterValueChangedCallback(evt => controller.UpdateVideoHwAcceleration(evt.newValue));
        }

        protected override void InitOnHoverHints()
        {
            OnItemHover(Root.AssertQ("GraphicsQuality"), SettingsType.GraphicsQuality);
            OnItemHover(Root.AssertQ("VideoQuality"), SettingsType.VideoQuality);
            OnItemHover(Root.AssertQ("HardwareAcceleration"), SettingsType.VideoHwAcceleration);
        }

        public void SetItemValues()
        {
            // GraphicsQualityNew is used as a position in the item list, and ElementAt throws when
            // it is outside the list, so the stored setting must stay below the item count.
            graphicsQualityButton.text = controller.GetGraphicsQualityItems.ElementAt(controller.AppSettingsData.GraphicsQualityNew).ToUpper();
            videoQualityButton.text = controller.GetVideoQualityItem().ToUpper();
            hwAccelerationToggle.value = controller.AppSettingsData.VideoHWAcceleration;
        }

        void OpenGraphicsQualityDropdown(Button button)
        {
            ShowDropdown(button,
                controller.GetGraphicsQualityItems,
                controller.AppSettingsData.GraphicsQualityNew,
                i => controller.UpdateGraphicsQuality(i),
                analyticsName: "graphics-quality");
        }

        void OpenVideoQualityDropdown(Button button)
        {
            // Unlike the graphics dropdown, this one also passes a label function. It ignores the
            // index and shows the translated auto label while VideoAutoQuality is on, otherwise
            // the current item, upper-cased like the button text.
            ShowDropdown(button,
                controller.GetVideoQualityItems(),
                controller.GetVideoQualityIndex(),
                i => controller.UpdateVideoQuality(i),
                i => controller.AppSettingsData.VideoAutoQuality
                    ? I18n.Settings.Get("settingsGraphicsQualityItemAuto", true).ToUpper()
                    : controller.GetVideoQualityItem().ToUpper(),
                analyticsName: "video-quality");
        }
    }
}
