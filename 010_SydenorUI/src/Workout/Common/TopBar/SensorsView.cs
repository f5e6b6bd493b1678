/*
 * Builds a top-bar strip with network and trainer status icons, followed by heart rate, power and
 * cadence sensor icons, all under one transparent button that opens the sensors screen through
 * SensorsViewController. Each sensor label sits in exactly one of three lists: disconnected,
 * connected with no value, or connected with a value. The Update methods move a label between
 * these lists and flag a relayout only when its list changes. LayoutChildren places the groups
 * left to right in that order, adds a second separator after a non-empty disconnected group, and
 * stretches the button over all the sensor groups.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device;
using PeldaRia.UI;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Workout.Common.TopBar
{
    public class SensorsView : UIRect
    {
        private const int IconsSpacing = 24;
        private const int LeftOffset = 32;
        private const int IconSize = 24;

        private const string NetworkConnectedIconPath = "Images/Design3/icon-wifi-3";
        private const string NetworkDisconnectedIconPath = "Images/Design3/icon-wifi-0";
        private const string TrainerReadyIconPath = "Images/Design3/icon-trainer-ready";
        private const string TrainerNotReadyIconPath = "Images/Design3/icon-trainer-not-ready";
        private const string HeartRateIconPath = "Images/Design3/icon-heart-rate";
        private const string CadenceIconPath = "Images/Design3/icon-cadence";
        private const string PowerIconPath = "Images/Design3/icon-power";

        private UIImage networkConnectionStatusIcon;
        private UIImage trainerConnectionStatusIcon;

        private UIImageLabel heartRateLabel;
        private UIImageLabel powerLabel;
        private UIImageLabel cadenceLabel;

        private UIImage sensorsSeparator;
        private UIImage disconnectedSensorsSeparator;

        private UIButton devicesFakeButton;

        private Sprite networkConnectedSprite;
        private Sprite networkDisconnectedSprite;
        private Sprite trainerReadySprite;
        private Sprite trainerNotReadySprite;

        /// <summary>
        /// Each sensor label is in exactly one of these lists at a time; the order within a list is
        /// also its left-to-right order inside the group.
        /// </summary>
        private readonly List<UIImageLabel> disconnectedDevices = new List<UIImageLabel>();
        private readonly List<UIImageLabel> connectedDevices = new List<UIImageLabel>();
        private readonly List<UIImageLabel> devicesWithValue = new List<UIImageLabel>();

        /// <summary>
        /// Maps an attribute to its label; UpdateSensorIcon ignores any attribute without an entry.
        /// </summary>
        private readonly Dictionary<UiSydenorAttribute, UIImageLabel> sensorLabels = new Dictionary<UiSydenorAttribute, UIImageLabel>();

        /// <summary>
        /// Both start false, which matches the disconnected and not-ready sprites set in
        /// Initialize, so a first update with false changes nothing.
        /// </summary>
        private bool networkConnected;
        private bool trainerReady;

        private SensorsViewController controller;

        protected override void Awake()
        {
            base.Awake();

            // The controller has to exist before Initialize, which subscribes
            // controller.GoToSensorsScreen to the button.
            controller = AddComponent<SensorsViewController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            networkConnectionStatusIcon = Create<UIImage>(transform);
            networkConnectionStatusIcon.name = "networkConnectionStatusIcon";

            networkConnectedSprite = Resources.Load<Sprite>(NetworkConnectedIconPath);
            networkDisconnectedSprite = Resources.Load<Sprite>(NetworkDisconnectedIconPath);

            networkConnectionStatusIcon.Sprite = networkDisconnectedSprite;
            networkConnectionStatusIcon.Size = new Vector2(IconSize, IconSize);
            networkConnectionStatusIcon.Color = Colors.Workouts.ImperialRed;

            trainerConnectionStatusIcon = Create<UIImage>(transform);
            trainerConnectionStatusIcon.name = "trainerConnectionStatusIcon";

            trainerReadySprite = Resources.Load<Sprite>(TrainerReadyIconPath);
            trainerNotReadySprite = Resources.Load<Sprite>(TrainerNotReadyIconPath);

            trainerConnectionStatusIcon.Sprite = trainerNotReadySprite;
            trainerConnectionStatusIcon.Size = new Vector2(IconSize, IconSize);
            trainerConnectionStatusIcon.Color = Colors.Workouts.ImperialRed;

            // Sensor labels start with their text hidden, so only the icon shows until a valid
            // value arrives.
            heartRateLabel = ImageLabelFactory.Design3.Create(transform, "heartRateLabel", LabelStyles.Text18Bold,
                Resources.Load<Sprite>(HeartRateIconPath), Colors.Design3.NonContextual.Eucalyptus.Default);
            heartRateLabel.Image.Size = new Vector2(IconSize, IconSize);
            heartRateLabel.Label.Hidden = true;
            
            cadenceLabel = ImageLabelFactory.Design3.Create(transform, "cadenceLabel", LabelStyles.Text18Bold,
                Resources.Load<Sprite>(CadenceIconPath), Colors.Design3.NonContextual.Eucalyptus.Default);
            cadenceLabel.Image.Size = new Vector2(IconSize, IconSize);
            cadenceLabel.Label.Hidden = true;

            powerLabel = ImageLabelFactory.Design3.Create(transform, "powerLabel", LabelStyles.Text18Bold,
                Resources.Load<Sprite>(PowerIconPath), Colors.Design3.NonContextual.Eucalyptus.Default);
            powerLabel.Image.Size = new Vector2(IconSize, IconSize);
            powerLabel.Label.Hidden = true;

            sensorLabels.Add(UiSydenorAttribute.HeartRate, heartRateLabel);
            // All three start in the disconnected list. A disconnected update leaves them as
            // created because they are already in that list; the grey colour is applied only after
            // a label has left it and comes back.
            disconnectedDevices.Add(heartRateLabel);

            sensorLabels.Add(UiSydenorAttribute.Power, powerLabel);
            disconnectedDevices.Add(powerLabel);

            sensorLabels.Add(UiSydenorAttribute.Cadence, cadenceLabel);
            disconnectedDevices.Add(cadenceLabel);

            sensorsSeparator = CreateSeparatorImage();

            disconnectedSensorsSeparator = CreateSeparatorImage();
            // Starts hidden; LayoutChildren places it only while the disconnected group has items
            // and hides it otherwise.
            disconnectedSensorsSeparator.Hidden = true;

            // This transparent button with empty text is the click and navigation target over the
            // sensor icons; LayoutChildren sets its bounds.
            devicesFakeButton = ButtonFactory.Create(transform, string.Empty);
            devicesFakeButton.name = "devicesFakeButton";
            devicesFakeButton.BackgroundColor = Colors.Clear;
            devicesFakeButton.OnClick.AddListener(controller.GoToSensorsScreen);
        }

        private UIImage CreateSeparatorImage()
        {
            var separatorImage = Create<UIImage>(transform, "separator");

            // The separator is one unit wide and twice the icon height, which is 48.
            separatorImage.Size = new Vector2(1, IconSize * 2);
            separatorImage.Color = Colors.Workouts.White16;

            return separatorImage;
        }

        public void UpdateSensorIcon(UiSydenorAttribute attribute, bool connected, double value)
        {
            // The checks run in this order: not connected wins over any value, then NaN means
            // connected without a reading, and anything else is a real value.
            var label = GetSensorLabelForAttribute(attribute);

            if (label == null)
                return;

            if (!connected)
            {
                UpdateSensorIconDisconnected(label);
            }
            else if (double.IsNaN(value))
            {
                UpdateSensorIconValueNaN(label);
            }
            else
            {
                UpdateSensorIconValueValid(attribute, value, label);
            }
        }

        public void UpdateNetworkConnection(bool connected)
        {
            if (connected != networkConnected)
            {
                networkConnectionStatusIcon.Sprite = connected ? networkConnectedSprite : networkDisconnectedSprite;
                networkConnectionStatusIcon.Color = connected ? Colors.Design3.NonContextual.Eucalyptus.Default : Colors.Workouts.ImperialRed;

                networkConnected = connected;
            }
        }

        public void UpdateTrainerReady(bool ready)
        {
            if (ready != trainerReady)
            {
                trainerConnectionStatusIcon.Sprite = ready ? trainerReadySprite : trainerNotReadySprite;
                trainerConnectionStatusIcon.Color = ready ? Colors.Design3.NonContextual.Eucalyptus.Default : Colors.Workouts.ImperialRed;

                trainerReady = ready;
            }
        }

        private void UpdateSensorIconDisconnected(UIImageLabel label)
        {
            // The Contains check turns repeated updates in the same state into no-ops, so layout
            // is flagged only when the state changes.
            if (!disconnectedDevices.Contains(label))
            {
                connectedDevices.Remove(label);
                devicesWithValue.Remove(label);
                disconnectedDevices.Add(label);
                
                NeedsLayoutChildren = true;

                label.Image.Color = Colors.Workouts.White24;
                // The text is cleared and hidden before TrimSize, so the label is sized without
                // its old value.
                label.Text = string.Empty;
                label.Label.Hidden = true;
                label.TrimSize();
            }
        }

        private void UpdateSensorIconValueNaN(UIImageLabel label)
        {
            if (!connectedDevices.Contains(label))
            {
                disconnectedDevices.Remove(label);
                devicesWithValue.Remove(label);
                connectedDevices.Add(label);

                NeedsLayoutChildren = true;

                // The handling matches the disconnected case except for the icon colour, which
                // marks a link with no reading yet.
                label.Image.Color = Colors.Workouts.Malachite;
                label.Text = string.Empty;
                label.Label.Hidden = true;
                label.TrimSize();
            }
        }

        private void UpdateSensorIconValueValid(UiSydenorAttribute attribute, double value, UIImageLabel label)
        {
            // Only the move into the valued list happens once; the text below is rewritten on
            // every call.
            if (!devicesWithValue.Contains(label))
            {
                disconnectedDevices.Remove(label);
                connectedDevices.Remove(label);
                devicesWithValue.Add(label);

                NeedsLayoutChildren = true;

                label.Image.Color = Colors.Design3.NonContextual.Eucalyptus.Default;
                label.Label.Hidden = false;
                // The label itself needs a relayout because its text is visible again.
                label.NeedsLayoutChildren = true;
            }

            SetLabelValue(label, attribute, value);
        }

        private void SetLabelValue(UIImageLabel label, UiSydenorAttribute attribute, double value)
        {
            // Values are always formatted in metric units; the first two returned parts are joined
            // with a space, and the second is upper-cased.
            var attributeString = attribute.FormatAttributeParts(value, UnitSystem.Metric);
            label.Text = $"{attributeString[0]} {attributeString[1].ToUpper()}";
            label.TrimSize();
        }

        private float GetItemsWidth(List<UIImageLabel> items)
        {
            // The sum of the widths plus one gap between each pair: widths 24 and 60 give 84 + 24
            // = 108. An empty list gives 0.
            return items.Sum(i => i.Width) + ((items.Count > 0) ? ((items.Count - 1) * IconsSpacing) : 0);
        }

        private UIImageLabel GetSensorLabelForAttribute(UiSydenorAttribute attribute)
        {
            return sensorLabels.TryGetValue(attribute, out var label) ? label : null;
        }

        public void SetPrefferedWidth()
        {
            // Runs the layout immediately instead of waiting for the flag, so the button's right
            // edge is current before the width is taken from it.
            LayoutChildren();
            Width = devicesFakeButton.Right;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Fixed part, with 24-wide icons: network spans 32 to 56, trainer 80 to 104 and the
            // separator 128 to 129. The button starts at 129 and the sensors at 153.
            networkConnectionStatusIcon.Left = LeftOffset;
            networkConnectionStatusIcon.CenterY = CenterY;

            trainerConnectionStatusIcon.Left = networkConnectionStatusIcon.Right + IconsSpacing;
            trainerConnectionStatusIcon.CenterY = CenterY;

            sensorsSeparator.CenterY = CenterY;
            sensorsSeparator.Left = trainerConnectionStatusIcon.Right + IconsSpacing;

            devicesFakeButton.Height = Height;
            devicesFakeButton.Left = sensorsSeparator.Right;

            float left = sensorsSeparator.Right + IconsSpacing;
            float sensorsWidth = GetItemsWidth(disconnectedDevices);

            // Each group gets a rect exactly as wide as its items and gaps, starting at left.
            HorizontalLayout.LayoutGroup(disconnectedDevices, new Rect(left, 0, sensorsWidth, Height), IconsSpacing);

            if (disconnectedDevices.Count > 0)
            {
                disconnectedSensorsSeparator.Active = true;
                disconnectedSensorsSeparator.CenterY = CenterY;
                // Example: three 24-wide disconnected icons give a width of 120. The separator
                // then sits at 153 + 120 + 24 = 297, and the next group starts at 322.
                disconnectedSensorsSeparator.Left = left + sensorsWidth + IconsSpacing;

                left = disconnectedSensorsSeparator.Right + IconsSpacing;
            }
            else
            {
                disconnectedSensorsSeparator.Hidden = true;
            }

            sensorsWidth = GetItemsWidth(connectedDevices);

            HorizontalLayout.LayoutGroup(connectedDevices, new Rect(left, 0, sensorsWidth, Height), IconsSpacing);

            // An empty group leaves left unchanged, so no double gap appears.
            if (connectedDevices.Count > 0)
                left += sensorsWidth + IconsSpacing;

            sensorsWidth = GetItemsWidth(devicesWithValue);

            HorizontalLayout.LayoutGroup(devicesWithValue, new Rect(left, 0, sensorsWidth, Height), IconsSpacing);

            if (devicesWithValue.Count > 0)
                left += sensorsWidth + IconsSpacing;

            // The button spans from the first separator to past the last group, including one
            // trailing gap. With only the three disconnected icons above, it is 322 - 129 = 193
            // wide.
            devicesFakeButton.Width = left - devicesFakeButton.Left;
        }

        public Node Navigation(UINavigation navigation)
        {
            // Only the button is registered for navigation, not the individual icons.
            return navigation.Add(devicesFakeButton.ButtonComponent);
        }
    }
}
