/*
 * Builds and fills one row of a rider list. DetailedRiderItemViewModel takes a snapshot of a rider
 * in one of two ways: from a live route rider, or from an event finish result, which has no local
 * id and sets power, speed, FTP, weight and distance gap to NaN. DetailedRidersItem looks up its
 * child elements once in the constructor. UpdateRider then pushes a view model into them, choosing
 * between finish time, route distance or a positive gap for the distance field, and between W/kg
 * and %FTP for power. Clicking the row passes the stored local id to the supplied callback. The
 * level badge only appears when CareerManager is set before the update.
 */
using System;
using System.Linq;
using Sydenor.Backend;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.NearbyRiders;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;
using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.DetailedRiders
{
    /// <summary>
    /// Row data copied from a rider. Only Position and DistanceDifference can change afterwards,
    /// through SetPosition and SetDistanceDifference.
    /// </summary>
    public class DetailedRiderItemViewModel
    {
        public int LocalId { get; }
        public string FirebaseUid { get; }
        public string AvatarUrl { get; }
        public string CountryCode { get; }
        public string Team { get; }
        public string Username { get; }
        public string NameShort { get; }
        public string NameLong { get; }
        public double Power { get; }
        public double Speed { get; }
        public double Ftp { get; }
        public double Weight { get; }
        public double RouteDistance { get; }
        public double DistanceDifference { get; private set; }
        public double FinishTime { get; }
        public UserGender Gender { get; }
        public OtherRidersPowerUnit PowerUnit { get; }
        public VisualRiderType RiderType { get; }
        public int Position { get; private set; }
        public int CareerLevelIndex { get; }
        public NetRiderRideMode RideMode { get; }
        /// <summary>
        /// double.MaxValue marks "not finished". The live-rider constructor always stores it, while
        /// the result constructor stores the real time in seconds, so a finish of 1:02:03 gives
        /// 3723 and counts as finished.
        /// </summary>
        public bool IsFinished => FinishTime < double.MaxValue;

        /// <summary>
        /// Power and speed are the rider's current attribute values. RideMode is copied only from
        /// NetRider instances and otherwise keeps the enum default. Position and DistanceDifference
        /// start at 0 until their setters are called.
        /// </summary>
        public DetailedRiderItemViewModel(IRouteRider rider, OtherRidersPowerUnit powerUnit,
            VisualRiderType riderType)
        {
            LocalId = rider.Id;
            FirebaseUid = rider.FirebaseUid;
            AvatarUrl = rider.AvatarUrl;
            Team = rider.Team;
            CountryCode = rider.CountryCode;
            NameShort = rider.NameShort;
            NameLong = rider.NameLong;
            Username = rider.Username;
            Gender = rider.Gender;
            CareerLevelIndex = rider.CareerLevelIndex;
            Power = rider.GetCurrentValue(SydenorAttribute.Power);
            Speed = rider.GetCurrentValue(SydenorAttribute.Speed);
            Ftp = rider.Ftp;
            Weight = rider.Weight;
            RouteDistance = rider.RouteDistance;
            FinishTime = double.MaxValue;
            PowerUnit = powerUnit;
            RiderType = riderType;
            if (rider is NetRider netRider)
            {
                RideMode = netRider.RideMode;
            }
        }

        /// <summary>
        /// LocalId is -1 because a finish result has no in-route rider. The NaN values make
        /// UpdatePowerValue and UpdateSpeedValue hide those labels for this row.
        /// </summary>
        public DetailedRiderItemViewModel(UserEventFinishResult result, VisualRiderType riderType, double routeLength)
        {
            LocalId = -1;
            FirebaseUid = result.FirebaseUid;
            AvatarUrl = result.UserAvatarUrl;
            Team = result.TeamName;
            CountryCode = result.CountryCode;
            NameShort = result.NameShort;
            NameLong = result.NameLong;
            Username = result.UserName;
            Gender = result.Gender;
            CareerLevelIndex = result.CareerLevelIndex;
            FinishTime = result.Time.TotalSeconds;
            RiderType = riderType;
            RouteDistance = routeLength;
            DistanceDifference = double.NaN;
            Power = double.NaN;
            Speed = double.NaN;
            Ftp = double.NaN;
            Weight = double.NaN;
        }

        public void SetPosition(int position)
        {
            Position = position;
        }

        public void SetDistanceDifference(double distanceDifference)
        {
            DistanceDifference = distanceDifference;
        }

        /// <summary>
        /// Matches by FirebaseUid rather than local id, so rows built from finish results can match
        /// too. A null entry yields a null uid, so it matches only when this row's FirebaseUid is
        /// also null.
        /// </summary>
        public bool IsOneOf(params IRouteRider[] riders)
        {
            if (riders == null)
                return false;
            return riders.Any(r => r?.FirebaseUid == FirebaseUid);
        }
    }

    /// <summary>
    /// One list row bound to a template. The same instance can be refilled through UpdateRider, and
    /// passing null hides it.
    /// </summary>
    public class DetailedRidersItem : UitkTemplateScript
    {
        /// <summary>
        /// Style classes toggled on the background element to mark the rider's relation and current
        /// ride mode.
        /// </summary>
        private const string FollowedClass = "followed";
        private const string LeaderClass = "leader";
        private const string FriendClass = "friend";
        private const string InWorkoutClass = "in-workout";
        private const string InRideClass = "in-ride";
        private const string InGroupRideClass = "in-group-ride";
        private const string InRaceClass = "in-race";

        private readonly VisualElement background;
        private readonly Label userName;
        private readonly Label type;
        private readonly Label teamName;
        private readonly Label position;
        private readonly RemoteImage profileImage;
        private readonly LevelBadge levelBadgeImage;
        private readonly VisualElement finishedFlag;
        private readonly FlagImage countryFlag;
        private readonly Label speedValue;
        private readonly Label speedUnit;
        private readonly Label powerValue;
        private readonly Label powerUnit;
        private readonly Label distanceValue;
        private readonly Label distanceUnit;

        /// <summary>
        /// Null until the first UpdateRider, and clicks are ignored while it is null. Result rows
        /// store -1, which is passed to the callback as is.
        /// </summary>
        private int? localId;

        private Action<int> onClickAction;
        public CareerManager CareerManager { get; set; }
        public string RiderFirebaseUid { get; private set; }

        public DetailedRidersItem(VisualElement root, Action<int> onClick, DetailedRiderItemViewModel data) : base(root)
        {
            background = root.AssertQ("RiderBackground");
            profileImage = root.AssertQ<RemoteImage>("ProfileImage");
            levelBadgeImage = root.AssertQ<LevelBadge>("LevelBadge");
            userName = root.AssertQ<Label>("UserName");
            VisualElement typeBox = root.AssertQ("TypeBox");
            type = typeBox.AssertQ<Label>("Name");
            VisualElement power = root.AssertQ("Power");
            powerValue = power.AssertQ<Label>("Value");
            powerUnit = power.AssertQ<Label>("Unit");
            VisualElement distance = root.AssertQ("Distance");
            distanceValue = distance.AssertQ<Label>("Value");
            distanceUnit = distance.AssertQ<Label>("Unit");
            VisualElement speed = root.AssertQ("Speed");
            speedValue = speed.AssertQ<Label>("Value");
            speedUnit = speed.AssertQ<Label>("Unit");
            position = root.AssertQ<Label>("Position");
            finishedFlag = root.AssertQ("FinishedIcon");
            countryFlag = root.AssertQ<FlagImage>("FlagImage");
            teamName = root.AssertQ<Label>("Team");


            // Stops a crowded flex container from shrinking the row below its own size.
            Root.style.flexShrink = 0;

            onClickAction = onClick;
            // The row is focusable only when a click handler exists.
            Root.focusable = onClick != null;
            Root.Clicked(ClickAction);
            Root.DeactivateChildrenPicking();

            if (data != null)
            {
                UpdateRider(data);
            }
        }

        private void ClickAction()
        {
            if (onClickAction == null || !localId.HasValue)
                return;

            onClickAction(localId.Value);
        }

        public void UpdateRider(DetailedRiderItemViewModel data)
        {
            if (data == null)
            {
                SetDisplay(false);
                return;
            }

            SetDisplay(true);

            localId = data.LocalId;
            RiderFirebaseUid = data.FirebaseUid;
            // Username is shown when it has non-whitespace content; otherwise the short name is
            // used.
            userName.text = !string.IsNullOrWhiteSpace(data.Username)
                ? data.Username
                : data.NameShort;
            teamName.text = data.Team;

            // RiderType is tested bit by bit, so a rider can be leader, friend and followed at the
            // same time, and each class is toggled on its own.
            background.EnableInClassList(LeaderClass, (data.RiderType & VisualRiderType.Leader) != 0);
            background.EnableInClassList(FriendClass, (data.RiderType & VisualRiderType.Friend) != 0);
            background.EnableInClassList(FollowedClass, (data.RiderType & VisualRiderType.Followed) != 0);

            UpdatePosition(data.Position);
            UpdateSpeedValue(data.Speed);
            UpdateDistanceValue(data, data.DistanceDifference, data.IsFinished);
            UpdatePowerValue(data);

            SetProfileImage(data.AvatarUrl);
            SetLevelBadge(data);
            SetRideMode(data.RideMode);

            countryFlag.CountryCode = data.CountryCode;
            finishedFlag.SetDisplay(data.IsFinished);
        }

        private void SetProfileImage(string url)
        {
            profileImage.SetImageSource(url);
        }

        private void SetLevelBadge(DetailedRiderItemViewModel rider)
        {
            var level = GetRiderLevel(rider);
            levelBadgeImage.SetDisplay(level != null);
            if (level == null)
                return;
            levelBadgeImage.SetLevel(level);
        }

        /// <summary>
        /// Unknown clears all four mode classes. Any other mode can turn on only the Ride or
        /// Workout class, because group-ride and race are always cleared here.
        /// </summary>
        private void SetRideMode(NetRiderRideMode rideMode)
        {
            if (rideMode == NetRiderRideMode.Unknown)
            {
                HideRideMode();
                return;
            }

            background.EnableInClassList(InRideClass, rideMode == NetRiderRideMode.Ride);
            background.EnableInClassList(InWorkoutClass, rideMode == NetRiderRideMode.Workout);
            background.EnableInClassList(InGroupRideClass, false);
            background.EnableInClassList(InRaceClass, false);
            type.text = NearbyRiderListItem.GetNetRiderTypeLabel(rideMode);
        }

        private void HideRideMode()
        {
            background.EnableInClassList(InRideClass, false);
            background.EnableInClassList(InWorkoutClass, false);
            background.EnableInClassList(InGroupRideClass, false);
            background.EnableInClassList(InRaceClass, false);
        }


        /// <summary>
        /// W/kg divides power by weight, so 200 W at 80 kg gives 2.5. %FTP divides by FTP and
        /// multiplies by 100, so 200 W at 250 FTP gives 80. NaN power hides both labels, but their
        /// text is still computed. Any other PowerUnit throws.
        /// </summary>
        private void UpdatePowerValue(DetailedRiderItemViewModel data)
        {
            var power = data.Power;
            powerValue.SetDisplay(!double.IsNaN(power));
            powerUnit.SetDisplay(!double.IsNaN(power));

            switch (data.PowerUnit)
            {
                case OtherRidersPowerUnit.PowerPerWeight:
                    powerValue.text = Units.FormatWkgValue(power / data.Weight).ToUpper();
                    powerUnit.text = UnitFormatter.FormatUnit(global::PeldaRia.Utils.Units.Unit.WattPerKg).ToUpper();
                    break;
                case OtherRidersPowerUnit.Ftp:
                    powerValue.text = Units.FormatFtpValue(power / data.Ftp * 100).ToUpper();
                    powerUnit.text = UnitFormatter.FormatUnit(global::PeldaRia.Utils.Units.Unit.PercentFtp).ToUpper();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(data.PowerUnit));
            }
        }

        /// <summary>
        /// A finished rider shows the finish time with the unit hidden. A gap of zero or less shows
        /// the rider's own route distance. A positive gap is shown with a leading plus. The
        /// formatter's parts are used as value and unit text, both upper-cased.
        /// </summary>
        private void UpdateDistanceValue(DetailedRiderItemViewModel rider, double distanceDifference, bool isFinished)
        {
            if (isFinished)
            {
                distanceValue.text = TimeFormatter.Format(rider.FinishTime, TimeFormat.HoursMinutesSecondsTenths);
                distanceUnit.SetDisplay(false);
                return;
            }

            if (distanceDifference <= 0)
            {
                var parts = Units.FormatDistanceParts(rider.RouteDistance, UnitSystem).ToArray();
                distanceValue.text = parts[0].ToUpper();
                distanceUnit.text = parts[1].ToUpper();
                distanceUnit.SetDisplay(true);
                return;
            }

            var partsDifference = Units.FormatDistanceParts(distanceDifference, UnitSystem).ToArray();
            distanceValue.text = ("+" + partsDifference[0]).ToUpper();
            distanceUnit.text = partsDifference[1].ToUpper();
            distanceUnit.SetDisplay(true);
        }

        /// <summary>
        /// Both labels are hidden for NaN speed, as on result rows, but the text is still
        /// formatted.
        /// </summary>
        private void UpdateSpeedValue(double speed)
        {
            speedValue.SetDisplay(!double.IsNaN(speed));
            speedUnit.SetDisplay(!double.IsNaN(speed));

            var parts = Units.FormatSpeedParts(speed, UnitSystem, 1).ToArray();
            speedValue.text = parts[0].ToUpper();
            speedUnit.text = parts[1].ToUpper();
        }

        /// <summary>
        /// -1 hides the position. Any other value, including the default 0, is shown as the number
        /// followed by a dot, e.g. "3.".
        /// </summary>
        private void UpdatePosition(int pos)
        {
            if (pos == -1)
            {
                position.SetDisplay(false);
                return;
            }

            position.SetDisplay(true);
            position.text = $"{pos}.";
        }

        /// <summary>
        /// Returns null when CareerManager is unset, and SetLevelBadge then hides the badge.
        /// </summary>
        private CareerLevelViewModel GetRiderLevel(DetailedRiderItemViewModel rider)
        {
            return CareerManager?.GetLeveViewModelByIndex(rider.CareerLevelIndex);
        }
    }
}
