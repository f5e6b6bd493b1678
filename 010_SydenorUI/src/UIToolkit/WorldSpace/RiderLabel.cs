/*
 * Drives a world-space label above one rider, showing the name, ride-mode icon, leader flag, power
 * text, power bar and a timed kudos animation. Init stores the rider data and enables the
 * document. Bind then looks up the elements and applies everything stored, and Unbind drops the
 * element references. For this reason every setter writes its field first and touches the UI only
 * while bound. UpdateValues refreshes power from current rider data, and OnUpdate animates a kudos
 * icon for five seconds after ShowKudos. Visibility combines Active, which also switches the
 * raycast collider, with shouldBeDisplayed, which fades the label out before hiding it.
 */
using System;
using MPCommon.Messages;
using Sydenor.Backend;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using static Sydenor.UI.Common.Consts.Colors.Design3.NonContextual;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.Training.Extensions;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;
using Units = Sydenor.Backend.Utils.Units;

namespace Sydenor.UI.UIToolkit.WorldSpace
{
    public class RiderLabel : UitkWorldSpaceScript
    {
        /// <summary>
        /// Total lifetime of one kudos animation. OnUpdate uses it both to count down and to turn
        /// the remaining time into progress.
        /// </summary>
        private const float KudosSecondsToShow = 5;

        private const string NameHiddenClass = "rider-label--name-hidden";
        private const string PowerHiddenClass = "rider-label--power-hidden";
        private const string PowerBarHiddenClass = "rider-label--power-bar-hidden";
        private const string LeaderHiddenClass = "rider-label--leader-hidden";
        private const string FadedClass = "rider-label--faded";

        /// <summary>
        /// Until Init enables the document, the label counts as a placeholder, and UpdateValues and
        /// ShowKudos do nothing.
        /// </summary>
        public bool IsPlaceholder => !DocumentEnabled;

        /// <summary>
        /// World position of the collider's centre, which sits 24 units above the label's origin.
        /// </summary>
        public Vector3 RaycastTarget => transform.TransformPoint(ColliderCenter);

        private bool active = true;

        public bool Active
        {
            get => active;
            set
            {
                // Deactivating also disables the collider so raycasts miss the label, and it
                // removes any kudos.
                if (active == value)
                    return;

                active = value;
                boxCollider.enabled = value;

                if (!value)
                    HideKudos();

                // Reactivating keeps the display off while a fade-out is wanted.
                SetDisplay(value && shouldBeDisplayed);
            }
        }

        /// <summary>
        /// Target state of the fade. False means the label is faded or fading out.
        /// </summary>
        private bool shouldBeDisplayed = true;

        private bool enableName = true;
        public bool EnableName
        {
            get => enableName;
            set => SetFlag(ref enableName, value, NameHiddenClass);
        }

        private bool enablePowerText;
        public bool EnablePowerText
        {
            get => enablePowerText;
            set => SetFlag(ref enablePowerText, value, PowerHiddenClass);
        }

        private bool enablePowerBar;
        public bool EnablePowerBar
        {
            get => enablePowerBar;
            set => SetFlag(ref enablePowerBar, value, PowerBarHiddenClass);
        }

        private bool enableKudos = true;
        public bool EnableKudos
        {
            get => enableKudos;
            // Turning kudos off removes the current one at once. Turning it back on does not bring
            // it back.
            set
            {
                enableKudos = value;
                if (!value)
                    HideKudos();
            }
        }

        private bool enableLeaderFlag = true;
        public bool EnableLeaderFlag
        {
            get => enableLeaderFlag;
            set => SetFlag(ref enableLeaderFlag, value, LeaderHiddenClass);
        }

        private BoxCollider boxCollider;

        private VisualElement riderLabel;
        private Label powerValueLabel;
        private Label powerUnitLabel;
        private VisualElement powerBarValue;
        private Image kudosImage;

        /// <summary>
        /// Init stores these, and Bind applies them when it builds the elements.
        /// </summary>
        private string riderName;
        private string rideModeClass;
        private Color? rideModeTint;
        private bool isFriend;
        private bool isMainRider;
        private bool isLeader;

        private string powerValue;
        private string powerUnit;
        private float powerBarProgress;

        // Kudos
        private string kudosClass;
        /// <summary>
        /// Seconds left on the current kudos. OnUpdate counts it down and calls HideKudos at zero.
        /// </summary>
        private float kudosTimeLeft;

        public static RiderLabel Create(Transform parent, string name, int layer)
        {
            return Create<RiderLabel>(parent, name, layer);
        }

        protected override void Awake()
        {
            base.Awake();

            // Collisions for raycasting
            boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.size = ColliderSize;
            boxCollider.center = ColliderCenter;
        }

        public void Init(IRouteRider rider, bool isFriend, bool isMainRider, bool isLeader, ActivityTrainingType activityTrainingType)
        {
            // Falls back to NameShort when Username is null, empty or whitespace.
            riderName = (string.IsNullOrWhiteSpace(rider.Username) ? rider.NameShort : rider.Username);
            this.isFriend = isFriend;
            this.isMainRider = isMainRider;
            this.isLeader = isLeader;

            (rideModeClass, rideModeTint) = GetRideMode(rider, activityTrainingType);

            DocumentEnabled = true;
        }

        private void OnFadeEnded(TransitionEndEvent evt)
        {
            // Skips transitions that bubble up from child elements or change other properties. It
            // also skips a fade that was reversed (shown again) before it ended.
            if (evt.target != riderLabel || !evt.AffectsProperty(OpacityProperty) || shouldBeDisplayed)
                return;

            SetDisplay(false);
        }

        public void SetDisplayWithTransition(bool value)
        {
            if (shouldBeDisplayed == value)
                return;

            shouldBeDisplayed = value;
            // With no element bound, the faded class cannot be applied now. Bind applies it from
            // shouldBeDisplayed later.
            riderLabel?.EnableInClassList(FadedClass, !value);

            // Showing sets the display at once so the fade-in can be seen. Hiding waits for
            // OnFadeEnded, except when there is no element to animate.
            if (value || riderLabel == null)
                SetDisplay(active && value); // Set visibility after animation
        }

        public void UpdateValues(IRider rider, OtherRidersPowerUnit indicatorUnit)
        {
            // With the name disabled, neither the power text nor the bar is refreshed.
            if (IsPlaceholder || !enableName)
                return;

            var power = rider.GetCurrentValue(SydenorAttribute.Power);

            // A NaN reading becomes 0, so the text shows zero and the bar empties.
            if (double.IsNaN(power))
                power = 0;

            if (enablePowerText)
            {
                // Example: 250 W with FTP 200 gives 125 percent of FTP, and with a 75 kg weight
                // gives 3.33 W/kg. A weight of zero or below shows 0 W/kg.
                if (indicatorUnit == OtherRidersPowerUnit.Ftp)
                    SetPower(Units.FormatFtpValue(power / rider.Ftp * 100), Units.FormatUnit(Unit.PercentFtp));
                else if (indicatorUnit == OtherRidersPowerUnit.PowerPerWeight)
                    SetPower(Units.FormatWkgValue(rider.Weight > 0 ? (power / rider.Weight) : 0), Units.FormatUnit(Unit.WattPerKg));
            }

            if (!enablePowerBar)
                return;

            // Zero or negative power empties the bar at once, without the change threshold below.
            if (power <= 0)
            {
                SetPowerBarProgress(0);
            }
            else
            {
                // Example with FTP 200: the range is 100 to 300 W, so 250 W maps to 0.75. 80 W
                // maps to 0 and the clamp raises it to 0.05, while 350 W caps at 1.
                var barValue = Mathf.InverseLerp(0.5f * (float)rider.Ftp, 1.5f * (float)rider.Ftp, (float)power);

                barValue = Mathf.Clamp(barValue, 0.05f, 1f);

                // Update the bar if difference is 5 or more to reduce rendering load
                if (Math.Abs(powerBarProgress - barValue) >= 0.049f)
                    SetPowerBarProgress(barValue);
            }
        }

        private void SetPower(string value, string unit)
        {
            powerValue = value;
            // The unit is stored upper-cased. A null unit stays null.
            powerUnit = unit?.ToUpper();

            ApplyPower();
        }

        private void ApplyPower()
        {
            // While unbound, the values stay in the fields until Bind calls this again.
            if (powerValueLabel == null)
                return;

            powerValueLabel.text = powerValue;
            powerUnitLabel.text = powerUnit;
        }

        private void SetPowerBarProgress(float progress)
        {
            powerBarProgress = progress;
            ApplyPowerBar();
        }

        private void ApplyPowerBar()
        {
            if (powerBarValue == null)
                return;

            // Width follows progress, and the colour moves from yellow at 0 to red at 1. For
            // example, 0.75 gives 75% width, three quarters of the way to red.
            powerBarValue.style.width = Length.Percent(powerBarProgress * 100);
            powerBarValue.style.backgroundColor = Color.Lerp(JonquilYellow.Default, CrimsonRed.Default, powerBarProgress);
        }

        protected override void Bind()
        {
            riderLabel = Root.AssertQ("RiderLabel");

            var nameBox = riderLabel.AssertQ("NameBox");

            var powerContainer = nameBox.AssertQ("Power");
            powerValueLabel = powerContainer.AssertQ<Label>("Value");
            powerUnitLabel = powerContainer.AssertQ<Label>("Unit");

            powerBarValue = riderLabel.AssertQ("PowerBar")
                .AssertQ("Value");

            kudosImage = riderLabel.AssertQ<Image>("Kudos");

            // Init data
            nameBox.AssertQ<Label>("Name").text = riderName;
            nameBox.EnableInClassList("rider-label__name-box--friend", isFriend);
            // Friend styling wins: the main-rider class is applied only to riders who are not
            // friends.
            nameBox.EnableInClassList("rider-label__name-box--main-rider", isMainRider && !isFriend);

            var rideModeIcon = nameBox.AssertQ<Image>("RideModeIcon");

            if (rideModeClass != null)
                rideModeIcon.AddToClassList(rideModeClass);

            if (rideModeTint.HasValue)
                rideModeIcon.tintColor = rideModeTint.Value;

            riderLabel.AssertQ<Image>("LeaderFlag").EnableInClassList("rider-label__leader-flag--shown", isLeader);

            // Applies flags that setters may have changed while the label was unbound.
            riderLabel.EnableInClassList(NameHiddenClass, !enableName);
            riderLabel.EnableInClassList(PowerHiddenClass, !enablePowerText);
            riderLabel.EnableInClassList(PowerBarHiddenClass, !enablePowerBar);
            riderLabel.EnableInClassList(LeaderHiddenClass, !enableLeaderFlag);

            riderLabel.EnableInClassList(FadedClass, !shouldBeDisplayed);
            SetDisplay(active && shouldBeDisplayed);

            // Callback for fade transition
            riderLabel.RegisterCallback<TransitionEndEvent>(OnFadeEnded);

            // Pushes power, bar and kudos state that arrived before binding.
            ApplyPower();
            ApplyPowerBar();
            ApplyKudos();
        }

        protected override void Unbind()
        {
            // Set to null so the setters and Apply methods skip the UI until the next Bind.
            riderLabel = powerBarValue = null;
            powerValueLabel = powerUnitLabel = null;
            kudosImage = null;
        }

        /// <summary>
        /// A flat box, 210 by 44 units with no depth, centred 24 units up. RaycastTarget uses the
        /// same centre.
        /// </summary>
        private static readonly Vector3 ColliderSize = new(210, 44, 0);
        private static readonly Vector3 ColliderCenter = new(0, 24, 0);

        /// <summary>
        /// Vertical offsets in pixels, sampled at even steps over the kudos lifetime. The steps are
        /// large at the ends and small in the middle, so the icon slows near the centre on its way
        /// from 72 to -72.
        /// </summary>
        private static readonly float[] KudosPositions =
            { 72, 24, 10, 6, 3, 0, -3, -6, -10, -24, -72 };
        private static readonly StylePropertyName OpacityProperty = new("opacity");

        protected override void OnUpdate()
        {
            if (kudosClass == null)
                return;

            kudosTimeLeft -= Time.deltaTime;

            if (kudosTimeLeft <= 0)
            {
                HideKudos();
                return;
            }

            // Example: with 3.75 s left, progress is 0.25, so pointIndex is 2.5. That interpolates
            // halfway between 10 and 6, giving 8.
            var progress = 1 - (kudosTimeLeft / KudosSecondsToShow);

            // Interpolate between positions according to progress
            var pointIndex = Mathf.Clamp(progress * (KudosPositions.Length - 1), 0, KudosPositions.Length - 1);

            var indexA = Mathf.FloorToInt(pointIndex);
            var indexB = Mathf.CeilToInt(pointIndex);

            var verticalPosition = Mathf.Lerp(KudosPositions[indexA], KudosPositions[indexB], pointIndex - indexA);

            // Goes -3...0...3
            var horizontalProgress = (progress - 0.5f) * 6;

            // Linear fade in and out
            var opacity = 3 - Mathf.Abs(horizontalProgress);

            // -50% of its own width centres the icon horizontally. The vertical offset is in
            // pixels.
            kudosImage.style.translate = new StyleTranslate(
                new Translate(
                    Length.Percent(-50f),
                    verticalPosition));

            kudosImage.style.opacity = new StyleFloat(Mathf.Clamp01(opacity));
        }

        private void ApplyKudos()
        {
            if (kudosImage == null || kudosClass == null)
                return;

            kudosImage.AddToClassList(kudosClass);
            // The icon starts invisible, and OnUpdate takes over its opacity from the next frame.
            kudosImage.style.opacity = new StyleFloat(0);
        }

        private void HideKudos()
        {
            if (kudosClass == null)
                return;

            kudosImage?.RemoveFromClassList(kudosClass);
            kudosClass = null;
        }

        public void ShowKudos(KudosType type)
        {
            if (IsPlaceholder || !enableKudos)
                return;

            var typeClass = type switch
            {
                KudosType.FollowMe => "rider-label__kudos--follow-me",
                KudosType.Kudos => "rider-label__kudos--nice",
                KudosType.TakePull => "rider-label__kudos--go-ahead",
                _ => null
            };

            // An unknown type leaves any current kudos running.
            if (typeClass == null)
                return;

            // Removes the previous type's class first, because kudosClass is overwritten next and
            // that class could not be removed later.
            HideKudos();

            kudosClass = typeClass;
            kudosTimeLeft = KudosSecondsToShow;

            ApplyKudos();
        }

        /// <summary>
        /// Writes the field and, while bound, switches the hidden class. An unchanged value does
        /// nothing.
        /// </summary>
        private void SetFlag(ref bool field, bool value, string hiddenClass)
        {
            if (field == value)
                return;

            field = value;
            riderLabel?.EnableInClassList(hiddenClass, !value);
        }

        private static (string rideModeClass, Color? rideModeColor) GetRideMode(IRouteRider rider, ActivityTrainingType trainingType)
        {
            // The order of cases matters: a NetRider in the same mode as the main rider falls
            // through to default and gets no icon.
            switch (rider)
            {
                case GhostRider:
                    return ("rider-label__ride-mode-icon--ghost", null);
                case PacePartnerRider or VirtualRider:
                    return ("rider-label__ride-mode-icon--pace-partner", null);
                case SegmentRider:
                    return ("rider-label__ride-mode-icon--segment", null);
                case NetRider netRider when !SameRideModeAsMainRider(netRider, trainingType):
                {
                    var rideModeClass = netRider.RideMode switch
                    {
                        NetRiderRideMode.Ride => "rider-label__ride-mode-icon--in-ride",
                        NetRiderRideMode.Workout => "rider-label__ride-mode-icon--in-workout",
                        _ => null,
                    };

                    // The other modes show no icon and no tint.
                    return rideModeClass != null
                        ? (rideModeClass, netRider.GetNetRiderColor())
                        : ((string)null, (Color?)null);
                }
                default:
                    return ((string)null, (Color?)null);
            }
        }

        private static bool SameRideModeAsMainRider(NetRider rider, ActivityTrainingType trainingType)
        {
            // Training types not listed count as a different mode, so a net rider in Ride or
            // Workout then shows its icon.
            return trainingType switch
            {
                ActivityTrainingType.FreeRide or ActivityTrainingType.Route => rider.RideMode == NetRiderRideMode.Ride,
                ActivityTrainingType.GroupRide => rider.RideMode == NetRiderRideMode.GroupRide,
                ActivityTrainingType.Race => rider.RideMode == NetRiderRideMode.Race,
                ActivityTrainingType.Workout or ActivityTrainingType.WorkoutFtpTest or ActivityTrainingType.PowerControlWorkout or ActivityTrainingType.SlopeControlWorkout => rider.RideMode == NetRiderRideMode.Workout,
                _ => false
            };
        }
    }
}
