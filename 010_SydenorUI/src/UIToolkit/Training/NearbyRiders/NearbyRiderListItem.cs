/*
 * Renders one row of the nearby-riders list. The constructor looks up the row's child elements
 * once, and UpdateRider then refreshes name, distance, power, avatar, level badge, type label,
 * ride mode, trainer type and reality level for whichever IRouteRider the row currently shows.
 * Most visual state is held as USS classes toggled on the background element, and later steps read
 * those classes back, so the order of calls inside UpdateRider matters. While the row shows a
 * PacePartnerRider, it subscribes to that rider's target-power changes and plays a timed increase
 * or decrease animation, unsubscribing when the rider changes or the row is detached. Kudos are
 * shown by adding classes, which are cleared when the stripe's transition ends.
 */
using System;
using System.Collections.Generic;
using MPCommon.Messages;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.GeoMaths;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;
using BikePhysicalModelProperties = Sydenor.Backend.Training.Physics.BikePhysicalModelProperties;
using SydenorAttribute = Sydenor.Backend.SydenorAttribute;
using UserGender = Sydenor.Backend.User.UserGender;
using Unit = PeldaRia.Utils.Units.Unit;

namespace Sydenor.UI.UIToolkit.Training.NearbyRiders
{
    /// <summary>
    /// UpdateRider accepts a different rider from the current one, so one instance can show several
    /// riders over its life.
    /// </summary>
    public class NearbyRiderListItem : UI.UIToolkit.Common.Elements.Utils.UitkTemplateScript
    {
        /// <summary>
        /// The animation's end is scheduled this many milliseconds after it starts. With the 10 s
        /// cooldown below, an adjustment within 10 s of the last trigger is ignored even if the 6 s
        /// animation has already ended.
        /// </summary>
        private const int PacePartnerAnimationDurationMs = 6000;
        private const float PacePartnerAnimationCooldownSec = 10;
        
        /// <summary>
        /// Class names toggled on the background element; styling is keyed on them, and
        /// RideModeIsHidden, UpdateTypeLabel and AnimatePacePartnerAdjustment read them back as
        /// state.
        /// </summary>
        private const string FollowedClass = "followed";
        private const string LeaderClass = "leader";
        private const string FriendClass = "friend";
        private const string SegmentClass = "segment";
        private const string SegmentClimbClass = "climb";
        private const string SegmentSprintClass = "sprint";
        private const string SegmentRollingClass = "rolling";
        private const string SegmentChallengerClass = "challenger";
        private const string SegmentKomClass = "kom";
        private const string PacePartnerClass = "pace-partner";
        private const string PacePartnerIncreaseClass = "increasing";
        private const string PacePartnerDecreaseClass = "decreasing";
        private const string InWorkoutClass = "in-workout";
        private const string InRideClass = "in-ride";
        private const string InGroupRideClass = "in-group-ride";
        private const string InRaceClass = "in-race";
        private const string Kudos1Class = "kudos1";
        private const string Kudos2Class = "kudos2";
        private const string Kudos3Class = "kudos3";
        private const string KudosPlayClass = "kudos-play";
        private const string HaveClubClass = "have-club";
        /// <summary>
        /// Resource paths for the animation asset and its still-image fallback, chosen by the
        /// direction of the pace change.
        /// </summary>
        private const string IncreaseAnimationPath = "Images/Animations/speeding-up";
        private const string DecreaseAnimationPath = "Images/Animations/slowing-down";
        private const string IncreaseFallbackImagePath = "Images/Design3/icon-double-chevron-up";
        private const string DecreaseFallbackImagePath = "Images/Design3/icon-double-chevron-down";
        
        private readonly VisualElement background;
        private readonly RemoteImage profileImage;
        private readonly LevelBadge levelBadgeImage;
        private readonly Label userName;
        private readonly Label powerValue;
        private readonly Label powerUnit;
        private readonly Label distanceValue;
        private readonly Label distanceUnit;
        private readonly Label typeName;
        private readonly LottieImage animatedIcon;
        private readonly VisualElement kudosAnimatedStripe;
        private readonly VisualElement realityLevelIndicator;
        private readonly Label realityLevelValue;
        private readonly VisualElement classicTrainerIndicator;

        /// <summary>
        /// Last rider type passed to UpdateRider, kept so the animation callbacks can rebuild the
        /// type label without new input.
        /// </summary>
        private VisualRiderType visualRiderType;
        /// <summary>
        /// Pending end-of-animation callback; AbortPacePartnerAnimation pauses it so an older
        /// callback cannot clear a newer animation early.
        /// </summary>
        private IVisualElementScheduledItem pacePartnerAdjustAnimation;
        private readonly Action<int> onClick;

        /// <summary>
        /// Shared by every row: maps a Resources path to its loaded texture, storing null too when
        /// a load fails, so Resources.Load runs at most once per path.
        /// </summary>
        private static readonly Dictionary<string, Texture2D> LocalAvatarCache = new();
        
        /// <summary>
        /// MinValue lets the first adjustment always pass the cooldown check, since its distance
        /// from now is far beyond 10 seconds.
        /// </summary>
        private DateTime lastAnimationTriggeredTime = DateTime.MinValue;

        public IRouteRider Rider { get; private set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// True when none of the four ride-mode classes is on the background; SetTrainerType
        /// depends on SetRideMode having run first.
        /// </summary>
        private bool RideModeIsHidden => !background.ClassListContains(InRideClass) && !background.ClassListContains(InWorkoutClass) && !background.ClassListContains(InGroupRideClass) && !background.ClassListContains(InRaceClass);

        /// <summary>
        /// Every child lookup is asserted, so the template must contain each named element; the
        /// initial state is then applied through the same UpdateRider used for later refreshes.
        /// </summary>
        public NearbyRiderListItem(VisualElement root, IRouteRider rider, OtherRidersPowerUnit unit, int displayOrder, double distanceDifference, VisualRiderType riderType, CareerLevelViewModel level, Action<int> onClick, float realityLevel, NetRiderTrainerType trainerType, RideScreenVariant rideScreenVariant) : base(root)
        {
            this.onClick = onClick;
            
            background = root.AssertQ("RiderBackground");
            profileImage = root.AssertQ<RemoteImage>("ProfileImage");
            levelBadgeImage = root.AssertQ<LevelBadge>("LevelBadge");
            userName = root.AssertQ<Label>("UserName");
            powerValue = root.AssertQ("Power").AssertQ<Label>("Value");
            powerUnit = root.AssertQ("Power").AssertQ<Label>("Unit");
            distanceValue = root.AssertQ("Position").AssertQ<Label>("Value");
            distanceUnit = root.AssertQ("Position").AssertQ<Label>("Unit");
            typeName = root.AssertQ("TypeBox").AssertQ<Label>("Name");
            animatedIcon = root.AssertQ<LottieImage>("Animation");
            kudosAnimatedStripe = root.AssertQ("KudosStripe");
            realityLevelIndicator = root.AssertQ("RealityLevel");
            realityLevelValue = realityLevelIndicator.AssertQ<Label>("RealityLevelValue");
            classicTrainerIndicator = root.AssertQ("ClassicTrainer");

            // Without a callback the row is neither focusable nor clickable.
            if(onClick != null)
            {
                Root.focusable = true;
                Root.Clicked(OnClick);
            }
            
            // Falls back to NameShort when Username is null, empty or whitespace; UpdateRider
            // applies the same rule.
            if (!string.IsNullOrWhiteSpace(rider.Username))
            {
                userName.text = rider.Username;
            }
            else
            {
                userName.text = rider.NameShort;
            }

            Root.style.flexShrink = 0;
            
            Root.DeactivateChildrenPicking();

            // Rider is still null here, so this first call always takes the rider-changed branch
            // and subscribes to pace partner events when needed.
            UpdateRider(rider, unit, displayOrder, distanceDifference, riderType, level, realityLevel, trainerType, rideScreenVariant);
            
            // Registered once; KudosAnimationFinished ignores transition ends that come from
            // elements other than the stripe.
            kudosAnimatedStripe.RegisterCallback<TransitionEndEvent>(KudosAnimationFinished);
        }

        /// <summary>
        /// Unsubscribes before the row leaves the panel, so the rider's event no longer points at
        /// this row, and clears any running pace animation.
        /// </summary>
        protected override void OnDetach(DetachFromPanelEvent a)
        {
            HookOffPacePartnerEvents();
            
            AbortPacePartnerAnimation();
            
            base.OnDetach(a);
        }

        /// <summary>
        /// A rider counts as new only when it is a different object, because interface operands
        /// compare by reference. In that case events move to the new rider and the cooldown resets;
        /// otherwise only the displayed values are refreshed.
        /// </summary>
        public void UpdateRider(IRouteRider rider, OtherRidersPowerUnit unit, int displayOrder, double distanceDifference, VisualRiderType riderType, CareerLevelViewModel level, float realityLevel, NetRiderTrainerType trainerType, RideScreenVariant rideScreenVariant)
        {
            if (rider != Rider)
            {
                // Unsubscribe from the old rider and stop its animation before switching, so an
                // adjustment from the previous rider cannot animate this row.
                HookOffPacePartnerEvents();
                
                AbortPacePartnerAnimation();
                
                Rider = rider;
                
                HookOnPacePartnerEvents();
                
                // Reset so the new rider's first adjustment animates immediately.
                lastAnimationTriggeredTime = DateTime.MinValue;
            }
            
            visualRiderType = riderType;
            
            DisplayOrder = displayOrder;
            
            background.EnableInClassList(FollowedClass, (riderType & VisualRiderType.Followed) != 0);
            background.EnableInClassList(LeaderClass, (riderType & VisualRiderType.Leader) != 0);
            background.EnableInClassList(FriendClass, (riderType & VisualRiderType.Friend) != 0);
            
            // PR, virtual, pace partner and tutorial riders share the pace-partner styling;
            // AnimatePacePartnerAdjustment only runs while this class is on.
            background.EnableInClassList(PacePartnerClass, (riderType & (VisualRiderType.Pr | VisualRiderType.Virtual | VisualRiderType.PacePartner | VisualRiderType.TutorialRider)) != 0);

            background.EnableInClassList(SegmentClass, (riderType & (VisualRiderType.SegmentUser | VisualRiderType.SegmentQom | VisualRiderType.SegmentKom | VisualRiderType.SegmentChallenger)) != 0);
            background.EnableInClassList(SegmentClimbClass, (riderType & VisualRiderType.SegmentClimb) != 0);
            background.EnableInClassList(SegmentSprintClass, (riderType & VisualRiderType.SegmentSprint) != 0);
            background.EnableInClassList(SegmentRollingClass, (riderType & VisualRiderType.SegmentRolling) != 0);
            background.EnableInClassList(SegmentChallengerClass, (riderType & VisualRiderType.SegmentChallenger) != 0);
            background.EnableInClassList(SegmentKomClass, (riderType & (VisualRiderType.SegmentQom | VisualRiderType.SegmentKom)) != 0);
            
            // Club styling follows Team; SetRealityLevel may clear it again later in the same
            // update.
            background.EnableInClassList(HaveClubClass, !string.IsNullOrEmpty(rider.Team));

            if (!string.IsNullOrWhiteSpace(rider.Username))
            {
                userName.text = rider.Username;
            }
            else
            {
                userName.text = rider.NameShort;
            }
            
            // The followed rider hides its distance, so UpdateDistanceValue is skipped for it.
            if ((riderType & VisualRiderType.Followed) != 0)
            {
                distanceValue.SetDisplay(false);
                distanceUnit.SetDisplay(false);
            }
            else
            {
                distanceValue.SetDisplay(true);
                distanceUnit.SetDisplay(true);
                
                UpdateDistanceValue(distanceDifference);
            }
            
            UpdatePowerValue(unit);
            
            // Uses the Rider property, which by now refers to the rider just passed in.
            SetProfileImage(Rider);
            
            SetLevelBadge(level);
            
            UpdateTypeLabel(riderType, rider);
            
            // These three run in this order because SetTrainerType reads the classes SetRideMode
            // set, and SetRealityLevel must come last since a level other than 1 overrides ride
            // mode, club styling and the trainer indicator.
            SetRideMode(rider, rideScreenVariant);
            
            SetTrainerType(trainerType);
            
            SetRealityLevel(realityLevel);
        }

        private void OnClick()
        {
            // Passes the Id of the rider shown at click time, not the one given at construction.
            onClick?.Invoke(Rider.Id);
        }

        private void SetTrainerType(NetRiderTrainerType trainerType)
        {
            // Shown only for a classic trainer when no ride-mode class is active, so the two never
            // appear together.
            classicTrainerIndicator.SetDisplay(trainerType == NetRiderTrainerType.Classic && RideModeIsHidden);
        }
        
        private void SetRealityLevel(float realityLevel)
        {
            // A level of 1, within float tolerance, hides the indicator and leaves the other
            // badges as set; any other level replaces them, e.g. 0.5 shows 50%.
            if (Mathf.Approximately(realityLevel, 1f))
            {
                realityLevelIndicator.SetDisplay(false);
                return;
            }

            HideRideMode();
            
            background.EnableInClassList(HaveClubClass, false);
            classicTrainerIndicator.SetDisplay(false);
            
            realityLevelIndicator.SetDisplay(true);
            
            // The product uses the float's default string form, with no explicit rounding.
            realityLevelValue.text = $"{realityLevel * 100}%";
            realityLevelValue.style.backgroundColor = GetRealityLevelBackgroundColor(realityLevel);
        }

        private void SetRideMode(IRouteRider rider, RideScreenVariant rideScreenVariant)
        {
            // Only NetRider carries a ride mode; every other rider type gets no ride-mode class.
            if (rider is not NetRider netRider)
            {
                HideRideMode();
                return;
            }

            // The ride class appears only on the Watch screen variant, while the workout class
            // appears on any variant; this method always clears the group ride and race classes.
            background.EnableInClassList(InRideClass, netRider.RideMode == NetRiderRideMode.Ride && rideScreenVariant == RideScreenVariant.Watch);
            background.EnableInClassList(InWorkoutClass, netRider.RideMode == NetRiderRideMode.Workout);
            background.EnableInClassList(InGroupRideClass, false);
            background.EnableInClassList(InRaceClass, false);
        }

        private void HideRideMode()
        {
            background.EnableInClassList(InRideClass, false);
            background.EnableInClassList(InWorkoutClass, false);
            background.EnableInClassList(InGroupRideClass, false);
            background.EnableInClassList(InRaceClass, false);
        }

        /// <summary>
        /// A level of about 1 gives the clear color. Below 1 the color blends between two fixed
        /// colors over 0.3 to 0.9, e.g. 0.6 gives InverseLerp 0.5, the midpoint. Above 1 it blends
        /// over 1.1 to 1.5, where 1.3 is the midpoint. InverseLerp clamps, so levels outside each
        /// span get the end color.
        /// </summary>
        private static Color GetRealityLevelBackgroundColor(float realityLevel)
        {
            if (Mathf.Approximately(realityLevel, 1f))
            {
                return Sydenor.UI.Common.Consts.Colors.Clear;
            }

            // The negated comparison also sends NaN into this lower branch.
            if (!(realityLevel > 1))
            {
                return Color.Lerp(
                    ColorUtils.FromHex("#53DBAB"),
                    ColorUtils.FromHex("#85C4FF"),
                    Mathf.InverseLerp(0.3f, 0.9f, realityLevel)
                );   
            }

            return Color.Lerp(
                ColorUtils.FromHex("#FFB27A"),
                ColorUtils.FromHex("#DF5E75"),
                Mathf.InverseLerp(1.1f, 1.5f, realityLevel)
            );
        }
        
        /// <summary>
        /// Only PacePartnerRider raises target-power adjustments; other riders are skipped. It is
        /// paired with HookOffPacePartnerEvents on the same Rider so the handler is never added
        /// twice.
        /// </summary>
        private void HookOnPacePartnerEvents()
        {
            if (Rider is not PacePartnerRider pacePartnerRider)
            {
                return;
            }

            pacePartnerRider.AdjustingTargetPower += OnPacePartnerAdjustedTargetPower;
        }

        private void HookOffPacePartnerEvents()
        {
            if (Rider is not PacePartnerRider pacePartnerRider)
            {
                return;
            }
            
            pacePartnerRider.AdjustingTargetPower -= OnPacePartnerAdjustedTargetPower;
        }
        
        /// <summary>
        /// Item1 is the power before and Item2 the power after, e.g. 200 to 210 animates an
        /// increase; an unchanged value counts as a decrease.
        /// </summary>
        private void OnPacePartnerAdjustedTargetPower((float before, float after) changeEvent)
        {
            AnimatePacePartnerAdjustment(changeEvent.Item2 > changeEvent.Item1);
        }

        /// <summary>
        /// Does nothing unless the pace-partner class is on, or while within 10 s of the previous
        /// trigger; the cooldown counts from the start of the last animation, not its end.
        /// </summary>
        private void AnimatePacePartnerAdjustment(bool increase)
        {
            if (!background.ClassListContains(PacePartnerClass))
            {
                return;
            }

            if ((DateTime.UtcNow - lastAnimationTriggeredTime).TotalSeconds < PacePartnerAnimationCooldownSec)
            {
                return;
            }
            
            lastAnimationTriggeredTime = DateTime.UtcNow;
            
            // Clears any animation still running, including its scheduled end, before applying the
            // new direction, so only one direction class is ever present.
            AbortPacePartnerAnimation();
            
            animatedIcon.SetAnimationAssets(increase ? IncreaseAnimationPath : DecreaseAnimationPath, increase ? IncreaseFallbackImagePath : DecreaseFallbackImagePath);
            
            background.AddToClassList(increase ? PacePartnerIncreaseClass : PacePartnerDecreaseClass);

            // Abort also serves as the animation's end: it removes the direction class, clears the
            // assets and restores the default label.
            pacePartnerAdjustAnimation = animatedIcon.schedule.Execute(AbortPacePartnerAnimation);

            // The label is rebuilt after the direction class is added, because UpdateTypeLabel
            // reads that class to choose the increasing or decreasing text.
            UpdateTypeLabel(visualRiderType, Rider);

            pacePartnerAdjustAnimation.ExecuteLater(PacePartnerAnimationDurationMs);
        }

        /// <summary>
        /// Works with nothing running: the null check skips the pause, and removing absent classes
        /// changes nothing.
        /// </summary>
        private void AbortPacePartnerAnimation()
        {
            pacePartnerAdjustAnimation?.Pause();

            background.RemoveFromClassList(PacePartnerIncreaseClass);
            background.RemoveFromClassList(PacePartnerDecreaseClass);
            
            animatedIcon.AnimationAsset = null;
            animatedIcon.FallbackImage = null;
            
            UpdateTypeLabel(visualRiderType, Rider);
        }

        /// <summary>
        /// If a kudos animation is already playing, it is ended at once and this call retries after
        /// 10 ms, so the classes are added again on a later tick rather than in the same call that
        /// removed them. Kudos, TakePull and FollowMe map to kudos1, kudos2 and kudos3; any other
        /// type only adds kudos-play.
        /// </summary>
        public void SignalKudos(KudosType type)
        {
            if (background.ClassListContains(KudosPlayClass))
            {
                KudosAnimationFinished(null);

                background.schedule.Execute(() => SignalKudos(type)).StartingIn(10);
                return;
            }

            background.EnableInClassList(KudosPlayClass, true);
            background.EnableInClassList(Kudos1Class, type == KudosType.Kudos);
            background.EnableInClassList(Kudos2Class, type == KudosType.TakePull);
            background.EnableInClassList(Kudos3Class, type == KudosType.FollowMe);
        }

        /// <summary>
        /// A null event is a direct call from SignalKudos. A real event resets only when its target
        /// is the stripe itself, because transition ends from the stripe's descendants bubble up to
        /// this callback.
        /// </summary>
        private void KudosAnimationFinished(TransitionEndEvent e)
        {
            if (e != null && e.target != kudosAnimatedStripe)
            {
                return;
            }
            
            ResetKudosAnimation();
        }
        
        public void ResetKudosAnimation()
        {
            background.RemoveFromClassList(KudosPlayClass);
            background.RemoveFromClassList(Kudos1Class);
            background.RemoveFromClassList(Kudos2Class);
            background.RemoveFromClassList(Kudos3Class);
        }

        /// <summary>
        /// Ghost riders use a fixed resource image, pace partner and tutorial riders treat
        /// AvatarUrl as a Resources path, and all other riders load AvatarUrl remotely. If the
        /// local load yields null, the row falls back to AvatarUrl as a remote source.
        /// </summary>
        private void SetProfileImage(IRouteRider rider)
        {
            string localPath = rider switch
            {
                GhostRider => "Images/Design3/icon-rider-ghost",
                PacePartnerRider or TutorialRider => rider.AvatarUrl,
                _ => null
            };

            Texture2D localTexture = null;
            if (localPath != null && !LocalAvatarCache.TryGetValue(localPath, out localTexture))
            {
                localTexture = Resources.Load<Texture2D>(localPath);
                LocalAvatarCache[localPath] = localTexture;
            }

            // Only one source is used: the remote URL is passed only when no local texture is
            // available.
            profileImage.SetImageSource(
                localTexture == null ? rider.AvatarUrl : null,
                localTexture!
            );
        }

        private void SetLevelBadge(CareerLevelViewModel badgeData)
        {
            // Setting visible hides the badge but keeps its layout space.
            levelBadgeImage.visible = badgeData != null;
            
            if (badgeData == null)
            {
                return;
            }
            
            levelBadgeImage.SetLevel(badgeData);
        }

        /// <summary>
        /// Reads the current power from Rider, and a braking pace partner shows 0. Per weight, 200
        /// W at 80 kg gives 2.5; against FTP, 200 W with an FTP of 250 gives 80. NaN power shows a
        /// dash, and any other unit throws.
        /// </summary>
        private void UpdatePowerValue(OtherRidersPowerUnit unit)
        {
            double power = Rider.GetCurrentValue(SydenorAttribute.Power);
            double weight = Rider.Weight;
            double ftp = Rider.Ftp;
            
            if (Rider is PacePartnerRider pacePartner && pacePartner.IsBraking)
            {
                power = 0;
            }
            
            switch (unit)
            {
                case OtherRidersPowerUnit.PowerPerWeight:
                    powerValue.text = !double.IsNaN(power) ? Units.FormatWkgValue(power / weight): "-";
                    powerUnit.text = UnitFormatter.FormatUnit(Unit.WattPerKg);
                    break;
                case OtherRidersPowerUnit.Ftp:
                    powerValue.text = !double.IsNaN(power) ? Units.FormatFtpValue(power / ftp * 100 ): "-";
                    powerUnit.text = UnitFormatter.FormatUnit(Unit.Percent);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit));
            }
        }

        private void UpdateDistanceValue(double distanceDifference)
        {
            // Expects the formatter to yield the value first and the unit second, with at least
            // two parts.
            string[] texts = Units.FormatDistanceParts(distanceDifference, UnitSystem).ToArray();
            
            distanceValue.text = texts[0];
            distanceUnit.text = texts[1];
        }

        /// <summary>
        /// Picks a label by priority: KOM, QOM, PR, segment partner, the pace partner family, then
        /// a NetRider's team or ride mode, and otherwise empty. Because PR is checked early, a PR
        /// rider keeps the PR label even while a direction class is on.
        /// </summary>
        private void UpdateTypeLabel(VisualRiderType riderType, IRouteRider rider)
        {
            if ((riderType & VisualRiderType.SegmentKom) != 0)
            {
                typeName.text = "Segment KOM";
                return;
            }
            
            if ((riderType & VisualRiderType.SegmentQom) != 0)
            {
                typeName.text = "Segment QOM";
                return;
            }

            if ((riderType & VisualRiderType.Pr) != 0)
            {
                typeName.text = "PR";
                return;
            }

            if ((riderType & VisualRiderType.SegmentChallenger) != 0 || (riderType & VisualRiderType.SegmentUser) != 0)
            {
                typeName.text = I18n.Get("NearbyRidersSegmentPartner");
                return;
            }

            if ((riderType & (VisualRiderType.Virtual | VisualRiderType.PacePartner | VisualRiderType.TutorialRider)) != 0)
            {
                if (background.ClassListContains(PacePartnerIncreaseClass))
                {
                    typeName.text = I18n.Get("NearbyRidersPacePartnerIncreasing");
                    return;
                }

                if (background.ClassListContains(PacePartnerDecreaseClass))
                {
                    typeName.text = I18n.Get("NearbyRidersPacePartnerDecreasing");
                    return;
                }
                
                typeName.text = I18n.Get("NearbyRidersPacePartner");
                return;
            }
            
            // A team name takes precedence over the ride-mode label.
            if (rider is NetRider netRider)
            {
                typeName.text = !string.IsNullOrEmpty(rider.Team)
                    ? rider.Team
                    : GetNetRiderTypeLabel(netRider.RideMode);
                return;
            }

            typeName.text = string.Empty;
        }

        /// <summary>
        /// Modes not listed here give an empty label.
        /// </summary>
        public static string GetNetRiderTypeLabel(NetRiderRideMode rideMode)
        {
            return rideMode switch
            {
                NetRiderRideMode.Ride => I18n.Get("NearbyRidersInRide"),
                NetRiderRideMode.Workout => I18n.Get("NearbyRidersInWorkout"),
                NetRiderRideMode.GroupRide => I18n.Get("NearbyRidersInGroupRide"),
                NetRiderRideMode.Race => I18n.Get("NearbyRidersInRace"),
                _ => string.Empty
            };
        }
    }
}
