/*
 * Maps readable names to image resource paths for the UI. Each path is a compile-time string
 * constant made by putting one of a few root folders in front of a file name. Icons holds the
 * private roots for the Design3 bitmap set and the animations set. Its nested static classes group
 * paths by screen or feature and often point several names at the same file. Some nested classes
 * add a sub-folder through their own private BasePath, and Vector uses a separate Images/Vector
 * root. No code runs here: every value is fixed when the code is compiled, so there is no shared
 * state and no order of initialisation.
 */
namespace Sydenor.UI.Common.Consts;

/// <summary>
/// Static holder with nothing to instantiate; the nested static classes read the private roots
/// directly, because a nested type can reach the private members of the type that contains it.
/// Every member below is a const string. A reference such as Icons.Bitmap.Close is replaced by its
/// literal text wherever it is compiled, so another assembly that uses these names keeps the old
/// text until it is rebuilt after an edit here.
/// </summary>
public static class Icons
{
    /// <summary>
    /// The only public path at this level, and the only one placed straight under Images rather
    /// than under the Design3, Animations or Vector folders, so it resolves to exactly the text
    /// shown with no prefix added. Like every value in this class it carries no file extension.
    /// </summary>
    public const string PlaceholderUserImage = "Images/avatar-placeholder";
    /// <summary>
    /// Root shared by almost every bitmap path below, including the feature classes and the
    /// sub-folder roots of CompletionScreen, Tiles and Training. Changing this one value moves all
    /// of those paths together at the next build; for example Bitmap.Close would become the new
    /// root followed by /icon-close. It is private, so code outside Icons sees only the finished
    /// paths.
    /// </summary>
    private const string ImageSpace = "Images/Design3";
    /// <summary>
    /// Root used only by StatusBar; no other member refers to it, so its two animation paths are
    /// the only values that move if it changes.
    /// </summary>
    private const string AnimationsSpace = "Images/Animations";
    
	/// <summary>
	/// Main catalogue of the Design3 bitmaps, one constant per file, each formed as ImageSpace plus
	/// a slash plus the file name; for example ArrowDown becomes Images/Design3/arrow-down. An
	/// interpolated string is allowed in a const here only because every hole is itself a constant
	/// string. The feature classes further down repeat many of these paths under their own names as
	/// separate literals, so renaming a file here does not update them.
	/// </summary>
	public static class Bitmap
	{
    	// space: Images/Design3/
 
        public const string AntCad = $"{ImageSpace}/ANT_CAD";
        /// <summary>
        /// The ANT_ file names are upper case with underscores, and ANT_FE-C also contains a
        /// hyphen, unlike the lower-case icon- files around them. The member names are shortened
        /// forms that do not spell the path, so read the string, not the name, when looking for a
        /// file. Devices exposes seven of these eight files under longer names.
        /// </summary>
        public const string AntCtf = $"{ImageSpace}/ANT_CTF";
        public const string AntFeC = $"{ImageSpace}/ANT_FE-C";
        public const string AntFspd = $"{ImageSpace}/ANT_FSPD";
        public const string AntHr = $"{ImageSpace}/ANT_HR";
        public const string AntPwr = $"{ImageSpace}/ANT_PWR";
        public const string AntSc = $"{ImageSpace}/ANT_SC";
        public const string AntSpd = $"{ImageSpace}/ANT_SPD";
        /// <summary>
        /// Despite the Ant prefix, this one points at the lower-case icon-ant-plus file rather than
        /// an ANT_ file; Devices.AntPlus holds the same path, and Vector.AntPlus holds a file of
        /// the same name under the Vector root.
        /// </summary>
        public const string AntPlus = $"{ImageSpace}/icon-ant-plus";
        public const string ArrowDown = $"{ImageSpace}/arrow-down";
        public const string ArrowRight = $"{ImageSpace}/arrow-right";
        /// <summary>
        /// ArrowLeft and IconArrowLeft further down are two different files, arrow-left and
        /// icon-arrow-left, in the same folder; choose by the path, since the names alone do not
        /// say which image a screen shows.
        /// </summary>
        public const string ArrowLeft = $"{ImageSpace}/arrow-left";
        public const string BigIconStar = $"{ImageSpace}/bigicon-star";
        /// <summary>
        /// The two download progress entries are distinct files that differ only in the Fill and
        /// Outline suffix. Apart from the ANT_ set, they are the only file names in Bitmap written
        /// with capital letters instead of lower case and hyphens.
        /// </summary>
        public const string DownloadProgressFill = $"{ImageSpace}/DownloadProgressFill";
        public const string DownloadProgressOutline = $"{ImageSpace}/DownloadProgressOutline";
        public const string Edit = $"{ImageSpace}/icon-edit";
        public const string EmptyNotifications = $"{ImageSpace}/empty-notifications";
        public const string FilterDown = $"{ImageSpace}/filter-down";
        public const string FilterUp = $"{ImageSpace}/filter-up";
        public const string GenderFemale = $"{ImageSpace}/gender-female";
        public const string GenderMale = $"{ImageSpace}/gender-male";
        public const string GradientBottom = $"{ImageSpace}/gradient-bottom";
        /// <summary>
        /// Challenges names the file challenges, while IconChallenges further down names
        /// icon-challenges and Challenge names icon-challenge; these are three separate paths that
        /// differ only in prefix or plural ending.
        /// </summary>
        public const string Challenges = $"{ImageSpace}/challenges";
        public const string AddCircle = $"{ImageSpace}/icon-add-circle";
        public const string IconArrowLeft = $"{ImageSpace}/icon-arrow-left";
        public const string ArrowLeftRight = $"{ImageSpace}/icon-arrow-left-right";
        public const string ArrowUp = $"{ImageSpace}/icon-arrow-up";
        public const string BackgroundColorSwitch = $"{ImageSpace}/icon-background-color-switch";
        public const string BadgePlaceholder = $"{ImageSpace}/icon-badge-placeholder";
        public const string BicycleStandby = $"{ImageSpace}/icon-bicycle-standby";
        public const string IconBluetooth = $"{ImageSpace}/icon-bluetooth";
        public const string BookOpen = $"{ImageSpace}/icon-book-open";
        /// <summary>
        /// This file name uses an underscore (icon-button_spinner) where most names here use
        /// hyphens. Common.ButtonSpinner repeats the same text as its own literal, so both must be
        /// edited if the file is renamed.
        /// </summary>
        public const string ButtonSpinner = $"{ImageSpace}/icon-button_spinner";
        public const string Cadence = $"{ImageSpace}/icon-cadence";
        public const string Calendar = $"{ImageSpace}/icon-calendar";
        public const string ClockOutline = $"{ImageSpace}/icon-clock-outline";
        public const string Close = $"{ImageSpace}/icon-close";
        public const string Coin = $"{ImageSpace}/icon-coin";
        public const string CoinBig = $"{ImageSpace}/icon-coin-big";
        public const string CoinStack = $"{ImageSpace}/icon-coin-stack";
        public const string Compapp = $"{ImageSpace}/icon-compapp";
        public const string ControllableDevice = $"{ImageSpace}/icon-controllable-device";
        public const string DefaultBike = $"{ImageSpace}/icon-default_bike";
        public const string DiamondStone = $"{ImageSpace}/icon-diamond-stone";
        public const string Distance = $"{ImageSpace}/icon-distance";
        public const string DotsHorizontal = $"{ImageSpace}/icon-dots-horizontal";
        public const string DoubleChevronDown = $"{ImageSpace}/icon-double-chevron-down";
        public const string DoubleChevronUp = $"{ImageSpace}/icon-double-chevron-up";
        public const string Download = $"{ImageSpace}/icon-download";
        public const string Drafting = $"{ImageSpace}/icon-drafting";
        public const string Drag = $"{ImageSpace}/icon-drag";
        public const string Duration = $"{ImageSpace}/icon-duration";
        /// <summary>
        /// The three sized duration files are listed again in SearchPage, and Vector has files of
        /// the same names under its own root; Duration just above is a fourth, unsized file.
        /// </summary>
        public const string DurationLong = $"{ImageSpace}/icon-duration-long";
        public const string DurationMedium = $"{ImageSpace}/icon-duration-medium";
        public const string DurationShort = $"{ImageSpace}/icon-duration-short";
        public const string Elevation = $"{ImageSpace}/icon-elevation";
        public const string Error = $"{ImageSpace}/icon-error";
        public const string Eta = $"{ImageSpace}/icon-eta";
        public const string Event = $"{ImageSpace}/icon-event";
        public const string Feedback = $"{ImageSpace}/icon-feedback";
        public const string Fullscreen = $"{ImageSpace}/icon-fullscreen";
        public const string Ghost = $"{ImageSpace}/icon-ghost";
        public const string Group = $"{ImageSpace}/icon-group";
        public const string Handlebars = $"{ImageSpace}/icon-handlebars";
        public const string Heart = $"{ImageSpace}/icon-heart";
        public const string HeartRate = $"{ImageSpace}/icon-heart-rate";
        public const string Home = $"{ImageSpace}/icon-home";
        public const string Hyperlink = $"{ImageSpace}/icon-hyperlink";
        public const string Challenge = $"{ImageSpace}/icon-challenge";
        public const string IconChallenges = $"{ImageSpace}/icon-challenges";
        public const string CheckEmpty = $"{ImageSpace}/icon-check-empty";
        public const string Chevron = $"{ImageSpace}/icon-chevron";
        public const string ChevronLeft = $"{ImageSpace}/icon-chevron-left";
        public const string ChevronRight = $"{ImageSpace}/icon-chevron-right";
        public const string Info = $"{ImageSpace}/icon-info";
        public const string InfoOutline = $"{ImageSpace}/icon-info-outline";
        public const string LeaderStar = $"{ImageSpace}/icon-leader-star";
        public const string Lock = $"{ImageSpace}/icon-lock";
        public const string MedalGold = $"{ImageSpace}/icon-medal-gold";
        public const string MedalSilver = $"{ImageSpace}/icon-medal-silver";
        public const string Mountain = $"{ImageSpace}/icon-mountain";
        public const string NewContent = $"{ImageSpace}/icon-new-content";
        public const string NewWindow = $"{ImageSpace}/icon-new-window";
        public const string No = $"{ImageSpace}/icon-no";
        public const string NotificationOutline = $"{ImageSpace}/icon-notification-outline";
        public const string Official = $"{ImageSpace}/icon-official";
        public const string PacePartners = $"{ImageSpace}/icon-pace-partners";
        public const string Pause = $"{ImageSpace}/icon-pause";
        public const string PbTime = $"{ImageSpace}/icon-pb-time";
        public const string Play = $"{ImageSpace}/icon-play";
        public const string PlayerTail = $"{ImageSpace}/icon-player-tail";
        public const string Power = $"{ImageSpace}/icon-power";
        public const string ProfilePin = $"{ImageSpace}/icon-profile-pin";
        public const string Pulling = $"{ImageSpace}/icon-pulling";
        public const string PullingBack = $"{ImageSpace}/icon-pulling-back";
        public const string Race = $"{ImageSpace}/icon-race";
        /// <summary>
        /// RadioOff and RadioOn are two separate files; nothing in this class maps a state to
        /// either, so the choice between them lies with the code that uses them. TrainerNotReady
        /// and TrainerReady below form a pair in the same way.
        /// </summary>
        public const string RadioOff = $"{ImageSpace}/icon-radio-off";
        public const string RadioOn = $"{ImageSpace}/icon-radio-on";
        public const string RideDefault = $"{ImageSpace}/icon-ride-default";
        public const string RideDefaultAlt = $"{ImageSpace}/icon-ride-default-alt";
        public const string RideMotion = $"{ImageSpace}/icon-ride-motion";
        public const string RiderDefault = $"{ImageSpace}/icon-rider-default";
        public const string RiderGhost = $"{ImageSpace}/icon-rider-ghost";
        public const string RideTrainer = $"{ImageSpace}/icon-ride-trainer";
        public const string Route = $"{ImageSpace}/icon-route";
        /// <summary>
        /// Sydenor and SydenorColor are two separate files in Design3; Vector.SydenorLogo uses the
        /// icon-sydenor name again under the Vector root.
        /// </summary>
        public const string Sydenor = $"{ImageSpace}/icon-sydenor";
        public const string SydenorColor = $"{ImageSpace}/icon-sydenor-color";
        public const string Search = $"{ImageSpace}/icon-search";
        /// <summary>
        /// The show-more entries mix separators inside one name, as in icon-show_more_desc-hover,
        /// so copying a neighbour's pattern instead of the exact string would give a different
        /// path. ShowMoreDescHover is the only hover file in Bitmap.
        /// </summary>
        public const string ShowMore = $"{ImageSpace}/icon-show_more";
        public const string ShowMoreDesc = $"{ImageSpace}/icon-show_more_desc";
        public const string ShowMoreDescHover = $"{ImageSpace}/icon-show_more_desc-hover";
        public const string SlopeAvg = $"{ImageSpace}/icon-slope-avg";
        public const string SmartTrainer = $"{ImageSpace}/icon-smart-trainer";
        public const string Speed = $"{ImageSpace}/icon-speed";
        public const string Spinner = $"{ImageSpace}/icon-spinner";
        /// <summary>
        /// StarFull and StarHalf use underscores while StarOutline uses a hyphen. Vector's star
        /// files use hyphens throughout, such as icon-star-half, so members with matching names
        /// resolve to differently spelled files in the two roots.
        /// </summary>
        public const string StarFull = $"{ImageSpace}/icon-star_full";
        public const string StarHalf = $"{ImageSpace}/icon-star_half";
        public const string StarOutline = $"{ImageSpace}/icon-star-outline";
        public const string Stopwatch = $"{ImageSpace}/icon-stopwatch";
        public const string TaskWorkout = $"{ImageSpace}/icon-task-workout";
        public const string TrainerNotReady = $"{ImageSpace}/icon-trainer-not-ready";
        public const string TrainerReady = $"{ImageSpace}/icon-trainer-ready";
        public const string Trash = $"{ImageSpace}/icon-trash";
        public const string Trophy = $"{ImageSpace}/icon-trophy";
        public const string Tss = $"{ImageSpace}/icon-tss";
        public const string Unfold = $"{ImageSpace}/icon-unfold";
        /// <summary>
        /// UserPlus points at icon-user_plus with an underscore, while Vector.UserPlus points at
        /// icon-user-plus with a hyphen, so the two are different file names as well as different
        /// folders.
        /// </summary>
        public const string User = $"{ImageSpace}/icon-user";
        public const string UserPlus = $"{ImageSpace}/icon-user_plus";
        public const string UserBigger = $"{ImageSpace}/icon-user-bigger";
        public const string UserCheck = $"{ImageSpace}/icon-user-check";
        public const string UserStar = $"{ImageSpace}/icon-user-star";
        public const string WaitingSpinnerLarge = $"{ImageSpace}/icon-waiting-spinner-large";
        public const string WaitingSpinnerMedium = $"{ImageSpace}/icon-waiting-spinner-medium";
        public const string WaitingSpinnerSmall = $"{ImageSpace}/icon-waiting-spinner-small";
        public const string Watch = $"{ImageSpace}/icon-watch";
        public const string WeeklyGoals = $"{ImageSpace}/icon-weekly-goals";
        public const string Weight = $"{ImageSpace}/icon-weight";
        /// <summary>
        /// Wifi0 to Wifi3 are exactly the paths produced by Devices.SignalStrengthIconPathFormat
        /// for the arguments 0 to 3; for example 2 gives Images/Design3/icon-wifi-2. Wifi on its
        /// own is a fifth, unnumbered file. An argument outside 0 to 3 yields a path that matches
        /// no constant in this class.
        /// </summary>
        public const string Wifi0 = $"{ImageSpace}/icon-wifi-0";
        public const string Wifi1 = $"{ImageSpace}/icon-wifi-1";
        public const string Wifi2 = $"{ImageSpace}/icon-wifi-2";
        public const string Wifi3 = $"{ImageSpace}/icon-wifi-3";
        public const string Wifi = $"{ImageSpace}/icon-wifi";
        /// <summary>
        /// The member is named Chat but the file is icon-question-bubble; Devices.Chat points at
        /// the same file, while Vector.Chat is a different file, icon-chat, under the Vector root.
        /// </summary>
        public const string Chat = $"{ImageSpace}/icon-question-bubble";
        public const string Keyboard = $"{ImageSpace}/icon-keyboard";
        public const string Controller = $"{ImageSpace}/icon-controller";
        public const string ControllerSmall = $"{ImageSpace}/icon-controller-small";
        public const string Workout = $"{ImageSpace}/icon-workout";
        public const string Xp = $"{ImageSpace}/icon-xp";
        public const string XpBig = $"{ImageSpace}/icon-xp-big";
        public const string XpStack = $"{ImageSpace}/icon-xp-stack";
        public const string Yes = $"{ImageSpace}/icon-yes";
        public const string YesBold = $"{ImageSpace}/icon-yes-bold";
        public const string YesCircle = $"{ImageSpace}/icon-yes-circle";
        /// <summary>
        /// From here to Void the file names lack the icon- prefix, so they cannot be formed by
        /// adding icon- to a member name. They are grouped after the icon- block rather than placed
        /// in strict alphabetical order.
        /// </summary>
        public const string ImageRoutePlaceholder = $"{ImageSpace}/image-route-placeholder";
        public const string Indoor = $"{ImageSpace}/indoor";
        public const string MaskBackground = $"{ImageSpace}/mask-background";
        public const string NotificationPlaceholder = $"{ImageSpace}/notification-placeholder";
        public const string NotificationSpinner = $"{ImageSpace}/notification-spinner";
        public const string Outdoor = $"{ImageSpace}/outdoor";
        public const string TooltipCaret = $"{ImageSpace}/tooltip-caret";
        /// <summary>
        /// Void is also exposed as Dialogs.Empty, under a name that differs from the file.
        /// </summary>
        public const string Void = $"{ImageSpace}/void";
        /// <summary>
        /// Pin and LogoutAlt sit outside the ordered run above; Vector has icon-pin and
        /// icon-logout-alt files under its own root.
        /// </summary>
        public const string Pin = $"{ImageSpace}/icon-pin";
        public const string LogoutAlt = $"{ImageSpace}/icon-logout-alt";
	}

	/// <summary>
	/// Paths for collection categories, each reusing a Design3 file that Bitmap already names:
	/// Favorite equals Bitmap.Heart, Downloaded equals Bitmap.Download, Unfinished equals
	/// Bitmap.RideDefault, Created equals Bitmap.AddCircle and Challenge equals Bitmap.Challenge.
	/// Each is written out as its own literal instead of referring to the Bitmap member, so the
	/// pairs stay equal only as long as both strings are kept the same.
	/// </summary>
	public static class Collections
    {
        public const string Favorite = $"{ImageSpace}/icon-heart";
        public const string Downloaded = $"{ImageSpace}/icon-download";
        public const string Unfinished = $"{ImageSpace}/icon-ride-default";
        public const string Created = $"{ImageSpace}/icon-add-circle";
        public const string Challenge = $"{ImageSpace}/icon-challenge";
    }
 
	/// <summary>
	/// Shared paths for generic controls. Close here resolves to icon-no, whereas Bitmap.Close
	/// resolves to icon-close, so two members with the same name show different files. Spinner and
	/// ButtonSpinner match Bitmap's members of those names.
	/// </summary>
	public static class Common
	{
    	// space: Images/Design3/
 
        public const string Close = $"{ImageSpace}/icon-no";
        public const string Spinner = $"{ImageSpace}/icon-spinner";
        public const string ButtonSpinner = $"{ImageSpace}/icon-button_spinner";
	}
    
	/// <summary>
	/// Adds a CompletionScreen sub-folder under Design3 through its private BasePath, a plain
	/// constant concatenation that the compiler folds to Images/Design3/CompletionScreen.
	/// </summary>
	public static class CompletionScreen
	{
    	// space: Images/Design3/CompletionScreen
    
        const string BasePath = ImageSpace + "/CompletionScreen";
        /// <summary>
        /// Traced: BasePath gives Images/Design3/CompletionScreen, and appending /background-effect
        /// gives Images/Design3/CompletionScreen/background-effect.
        /// </summary>
        public const string BackgroundEffect = $"{BasePath}/background-effect";
        /// <summary>
        /// The member is named RewardPlaceholder but the file is jersey-placeholder, so search by
        /// the string when looking for the asset.
        /// </summary>
        public const string RewardPlaceholder = $"{BasePath}/jersey-placeholder";
	}
 
	/// <summary>
	/// Device-related paths, all in the Design3 folder. Every entry except
	/// SignalStrengthIconPathFormat equals a Bitmap member, often under a different name, such as
	/// Controllable for icon-controllable-device and Shifting for icon-handlebars. That one entry
	/// is not a finished path and needs a value formatted into it before use.
	/// </summary>
	public static class Devices
	{
    	// space: Images/Design3/
 
        public const string Power = $"{ImageSpace}/icon-power";
        public const string Controllable = $"{ImageSpace}/icon-controllable-device";
        public const string Cadence = $"{ImageSpace}/icon-cadence";
        public const string Speed = $"{ImageSpace}/icon-speed";
        public const string HeartRate = $"{ImageSpace}/icon-heart-rate";
        /// <summary>
        /// Help points at the icon-book-open file, the same one as Bitmap.BookOpen.
        /// </summary>
        public const string Help = $"{ImageSpace}/icon-book-open";
        public const string Bluetooth = $"{ImageSpace}/icon-bluetooth";
        public const string AntPlus = $"{ImageSpace}/icon-ant-plus";
        /// <summary>
        /// The doubled braces escape a brace inside an interpolated string, so the stored constant
        /// is Images/Design3/icon-wifi-{0}, a composite format string with one placeholder.
        /// string.Format with 3 gives Images/Design3/icon-wifi-3, the same text as Wftnp and
        /// Bitmap.Wifi3. Used as a path without formatting, the literal {0} stays in it, and
        /// string.Format with no argument throws a FormatException because index 0 has nothing to
        /// fill it.
        /// </summary>
        public const string SignalStrengthIconPathFormat = $"{ImageSpace}/icon-wifi-{{0}}";
        public const string Check = $"{ImageSpace}/icon-yes-circle";
        public const string Shifting = $"{ImageSpace}/icon-handlebars";
        /// <summary>
        /// Fixed to icon-wifi-3, the same file the format above yields for the argument 3.
        /// </summary>
        public const string Wftnp = $"{ImageSpace}/icon-wifi-3";
        public const string Signal = $"{ImageSpace}/icon-wifi";
        public const string Chat = $"{ImageSpace}/icon-question-bubble";
        public const string Keyboard = $"{ImageSpace}/icon-keyboard";
        /// <summary>
        /// RemoteController and RemoteControllerSmall are the same files as Bitmap.Controller and
        /// Bitmap.ControllerSmall under longer names.
        /// </summary>
        public const string RemoteController = $"{ImageSpace}/icon-controller";
        public const string RemoteControllerSmall = $"{ImageSpace}/icon-controller-small";
        /// <summary>
        /// The Ant-prefixed device paths give the upper-case ANT_ files longer names; Bitmap.AntCtf
        /// has no counterpart in this class.
        /// </summary>
        public const string AntPower = $"{ImageSpace}/ANT_PWR";
        public const string AntFitnessEquipment = $"{ImageSpace}/ANT_FE-C";
        public const string AntHeartRate = $"{ImageSpace}/ANT_HR";
        public const string AntSpeedAndCadence = $"{ImageSpace}/ANT_SC";
        public const string AntCadence = $"{ImageSpace}/ANT_CAD";
        public const string AntSpeed = $"{ImageSpace}/ANT_SPD";
        public const string AntFootPodSpeed = $"{ImageSpace}/ANT_FSPD";
	}
    
	/// <summary>
	/// Empty resolves to the void file, the same as Bitmap.Void, so the member name and the file
	/// name differ; NewWindow matches Bitmap.NewWindow.
	/// </summary>
	public static class Dialogs
	{
    	// space: Images/Design3/
 
        public const string Empty = $"{ImageSpace}/void";
        public const string NewWindow = $"{ImageSpace}/icon-new-window";
	}
    
    /// <summary>
    /// Its three paths equal Bitmap.UserCheck, Bitmap.UserStar and Bitmap.YesBold, each repeated
    /// here as a separate literal.
    /// </summary>
    public static class GlobalChallenge
    {
        public const string RegisteredUsers = $"{ImageSpace}/icon-user-check";
        public const string Friend = $"{ImageSpace}/icon-user-star";
        /// <summary>
        /// Yes here is the bold variant; Notification.Impression.Positive and Values.Checkmark use
        /// the plain icon-yes file instead.
        /// </summary>
        public const string Yes = $"{ImageSpace}/icon-yes-bold";
    }
    
	/// <summary>
	/// Paths for long-term challenge views, again drawn from Design3 files that Bitmap lists.
	/// EndsIn is icon-clock-outline, Diamond is icon-diamond-stone and ChallengeIncomplete is
	/// icon-bicycle-standby, so these names describe a use rather than the file.
	/// </summary>
	public static class LongTermChallenge
	{
    	// space: Images/Design3/
 
        public const string RegisteredUsers = $"{ImageSpace}/icon-user-check";
        public const string EndsIn = $"{ImageSpace}/icon-clock-outline";
        public const string Diamond = $"{ImageSpace}/icon-diamond-stone";
        public const string ChevronRight = $"{ImageSpace}/icon-chevron-right";
        public const string ChevronLeft = $"{ImageSpace}/icon-chevron-left";
        /// <summary>
        /// AllStagesCompleted shares icon-yes-circle with Devices.Check and Values.SegmentCount, so
        /// one image stands for several meanings across groups. Changing one of these strings
        /// separates it from the others.
        /// </summary>
        public const string AllStagesCompleted = $"{ImageSpace}/icon-yes-circle";
        public const string ChallengeIncomplete = $"{ImageSpace}/icon-bicycle-standby";
	}
    
    /// <summary>
    /// Notification paths plus a nested Impression class, all under Design3. Placeholder, Spinner
    /// and EmptyNotifications use files without the icon- prefix, while Deeplink and Link reuse the
    /// chevron and new-window icons.
    /// </summary>
    public static class Notification
    {
        public const string Placeholder = $"{ImageSpace}/notification-placeholder";
        /// <summary>
        /// Deeplink uses icon-chevron-right and Link uses icon-new-window, so the two kinds of link
        /// differ only in which path is chosen.
        /// </summary>
        public const string Deeplink = $"{ImageSpace}/icon-chevron-right";
        public const string Link = $"{ImageSpace}/icon-new-window";
        public const string Spinner = $"{ImageSpace}/notification-spinner";
        public const string EmptyNotifications = $"{ImageSpace}/empty-notifications";

        /// <summary>
        /// Positive and Negative map to the plain yes and no files; Negative is the same file that
        /// Common.Close uses.
        /// </summary>
        public static class Impression
        {
            public const string Positive = $"{ImageSpace}/icon-yes";
            public const string Negative = $"{ImageSpace}/icon-no";
        }
    }
    
	/// <summary>
	/// Search page paths; Drag and the three sized duration entries equal their Bitmap
	/// counterparts.
	/// </summary>
	public static class SearchPage
	{
    	// space: Images/Design3/
 
        public const string Drag = $"{ImageSpace}/icon-drag";
        /// <summary>
        /// Info here is icon-info-outline, not the icon-info file that Bitmap.Info names, so the
        /// same member name points at different files in the two classes.
        /// </summary>
        public const string Info = $"{ImageSpace}/icon-info-outline";
        public const string DurationShort = $"{ImageSpace}/icon-duration-short";
        public const string DurationMedium = $"{ImageSpace}/icon-duration-medium";
        public const string DurationLong = $"{ImageSpace}/icon-duration-long";
	}
    
	/// <summary>
	/// The only group built on AnimationsSpace rather than ImageSpace.
	/// </summary>
	public static class StatusBar
	{
    	// space: Images/Animations/
 
        public const string NotificationAnimation = $"{AnimationsSpace}/notifications-hover";
        /// <summary>
        /// Both entries resolve under Images/Animations; for example this one becomes
        /// Images/Animations/coin-hover. Neither has a counterpart in Design3.
        /// </summary>
        public const string CoinAnimation = $"{AnimationsSpace}/coin-hover";
	}
    
	/// <summary>
	/// Adds a Tiles sub-folder under Design3 through its own private BasePath. CompletionScreen,
	/// Training and Vector each declare a BasePath of their own, and an unqualified BasePath always
	/// resolves to the one in the class that uses it.
	/// </summary>
	public static class Tiles
	{
    	// space: Images/Design3/Tiles/
    
        const string BasePath = ImageSpace + "/Tiles";
        /// <summary>
        /// Traced: Images/Design3 plus /Tiles gives Images/Design3/Tiles, and this constant adds
        /// the file name to give Images/Design3/Tiles/image-challenge-placehoder, spelled exactly
        /// as the string shows.
        /// </summary>
        public const string ChallengeBadgePlaceholder = $"{BasePath}/image-challenge-placehoder";
        public const string ChallengeSunbeams = $"{BasePath}/image-challenge-sun-beams";
        public const string AchievementBadgePlaceholder = $"{BasePath}/image-achievement-placehoder";
	}
    
	/// <summary>
	/// Paths for other riders and ride states. Its private BasePath is Images/Design3/Training, but
	/// the eight members directly in this class build from ImageSpace and so resolve to
	/// Images/Design3; only the nested Kudos class uses BasePath.
	/// </summary>
	public static class Training
	{
    	// space: Images/Design3/Training/
    
        const string BasePath = ImageSpace + "/Training";
        /// <summary>
        /// Friend is the same file as GlobalChallenge.Friend and Bitmap.UserStar.
        /// </summary>
        public const string Friend = $"{ImageSpace}/icon-user-star";
        public const string GhostRider = $"{ImageSpace}/icon-ghost";
        public const string PacePartner = $"{ImageSpace}/icon-pace-partners";
        /// <summary>
        /// SegmentRider uses the stopwatch file and InRide the ride-default-alt file; these names
        /// describe roles, so look at the string to find the image.
        /// </summary>
        public const string SegmentRider = $"{ImageSpace}/icon-stopwatch";
        public const string InRide = $"{ImageSpace}/icon-ride-default-alt";
        public const string InWorkout = $"{ImageSpace}/icon-workout";
        public const string InGroupRide = $"{ImageSpace}/icon-group";
        public const string InRace = $"{ImageSpace}/icon-race";

        /// <summary>
        /// Nested inside Training, so the unqualified BasePath below resolves to Training's private
        /// constant, which a nested class is allowed to read.
        /// </summary>
        public static class Kudos
        {
            /// <summary>
            /// Traced: Training.BasePath is Images/Design3/Training, so Nice becomes
            /// Images/Design3/Training/icon-kudos-nice. These three are the only Training paths
            /// placed in that sub-folder.
            /// </summary>
            public const string Nice = $"{BasePath}/icon-kudos-nice";
            public const string FollowMe = $"{BasePath}/icon-kudos-follow-me";
            public const string GoAhead = $"{BasePath}/icon-kudos-go-ahead";
        }
	}
    
	/// <summary>
	/// Paths shown beside displayed values. Each equals a Bitmap path, sometimes under another
	/// name, such as Slope for icon-slope-avg, PersonalBest for icon-pb-time and Experience for
	/// icon-xp.
	/// </summary>
	public static class Values
	{
    	// space: Images/Design3/
 
        public const string Distance = $"{ImageSpace}/icon-distance";
        public const string Elevation = $"{ImageSpace}/icon-elevation";
        public const string Slope = $"{ImageSpace}/icon-slope-avg";
        public const string Eta = $"{ImageSpace}/icon-eta";
        public const string PersonalBest = $"{ImageSpace}/icon-pb-time";
        public const string Coin = $"{ImageSpace}/icon-coin";
        /// <summary>
        /// RegisteredUsers has the same path in GlobalChallenge, LongTermChallenge and here, and
        /// all three equal Bitmap.UserCheck.
        /// </summary>
        public const string RegisteredUsers = $"{ImageSpace}/icon-user-check";
        public const string Checkmark = $"{ImageSpace}/icon-yes";
        /// <summary>
        /// SegmentCount uses the yes-circle file, unlike Checkmark just above, which uses the plain
        /// yes file.
        /// </summary>
        public const string SegmentCount = $"{ImageSpace}/icon-yes-circle";
        public const string Experience = $"{ImageSpace}/icon-xp";
        public const string Power = $"{ImageSpace}/icon-power";
        public const string Calendar = $"{ImageSpace}/icon-calendar";
        public const string Duration = $"{ImageSpace}/icon-duration";
        public const string Tss = $"{ImageSpace}/icon-tss";
        public const string Cadence = $"{ImageSpace}/icon-cadence";
	}
    
	/// <summary>
	/// Catalogue of the Vector image set. Its private BasePath is the literal Images/Vector and is
	/// not built from ImageSpace, so editing ImageSpace leaves the members that use BasePath
	/// unchanged. Many names match Bitmap members, but the files live under a different root; for
	/// example Vector.Search is Images/Vector/icon-search while Bitmap.Search is
	/// Images/Design3/icon-search.
	/// </summary>
	public static class Vector
	{
    	// space: Images/Vector/
        
        const string BasePath = "Images/Vector";
        /// <summary>
        /// Traced: Images/Vector plus /icon-achievement gives Images/Vector/icon-achievement. Each
        /// file name in this class starts with icon-.
        /// </summary>
        public const string Achievement = $"{BasePath}/icon-achievement";
        public const string Activity = $"{BasePath}/icon-activity";
        public const string AddFile = $"{BasePath}/icon-add-file";
        public const string Africa = $"{BasePath}/icon-africa";
        public const string Alphabet = $"{BasePath}/icon-alphabet";
        public const string Americas = $"{BasePath}/icon-americas";
        public const string Android = $"{BasePath}/icon-android";
        /// <summary>
        /// Same file name as Bitmap.AntPlus, but under the Vector root, so the two constants hold
        /// different paths.
        /// </summary>
        public const string AntPlus = $"{BasePath}/icon-ant-plus";
        public const string AppDevices = $"{BasePath}/icon-app-devices";
        public const string Appstore = $"{BasePath}/icon-appstore";
        public const string ArRoute = $"{BasePath}/icon-ar-route";
        public const string ArrowCollapse = $"{BasePath}/icon-arrow-collapse";
        public const string ArrowExpand = $"{BasePath}/icon-arrow-expand";
        public const string ArrowLeft = $"{BasePath}/icon-arrow-left";
        public const string ArrowLeftBold = $"{BasePath}/icon-arrow-left-bold";
        public const string ArrowLeftRight = $"{BasePath}/icon-arrow-left-right";
        public const string ArrowRight = $"{BasePath}/icon-arrow-right";
        public const string ArrowRightBold = $"{BasePath}/icon-arrow-right-bold";
        public const string ArrowUp = $"{BasePath}/icon-arrow-up";
        public const string AsiaPacific = $"{BasePath}/icon-asia-pacific";
        public const string Attachment = $"{BasePath}/icon-attachment";
        public const string AvatarPreset = $"{BasePath}/icon-avatar-preset";
        public const string AvgRemainingGrade = $"{BasePath}/icon-avg-remaining-grade";
        public const string Bibs = $"{BasePath}/icon-bibs";
        public const string BicycleAthletic = $"{BasePath}/icon-bicycle-athletic";
        public const string BicycleHand = $"{BasePath}/icon-bicycle-hand";
        public const string BicycleStandby = $"{BasePath}/icon-bicycle-standby";
        public const string BicycleStandbyAlt = $"{BasePath}/icon-bicycle-standby-alt";
        public const string Bluetooth = $"{BasePath}/icon-bluetooth";
        public const string Cadence = $"{BasePath}/icon-cadence";
        public const string Cactus = $"{BasePath}/icon-cactus";
        public const string Calendar = $"{BasePath}/icon-calendar";
        public const string Challenge = $"{BasePath}/icon-challenge";
        public const string ChallengeFamily = $"{BasePath}/icon-challenge-family";
        public const string ChallengesAll = $"{BasePath}/icon-challenges-all";
        public const string ChallengesForYou = $"{BasePath}/icon-challenges-for-you";
        public const string ChallengesJoined = $"{BasePath}/icon-challenges-joined";
        public const string Chat = $"{BasePath}/icon-chat";
        public const string ChatOutline = $"{BasePath}/icon-chat-outline";
        public const string CheckEmpty = $"{BasePath}/icon-check-empty";
        public const string CheckboxCheck = $"{BasePath}/icon-checkbox-check";
        public const string CheckboxEmpty = $"{BasePath}/icon-checkbox-empty";
        /// <summary>
        /// Chevron files come in alt, plain and hover variants, each a separate path; ChevronDown
        /// is the only one with a hover file here.
        /// </summary>
        public const string ChevronAltDown = $"{BasePath}/icon-chevron-alt-down";
        public const string ChevronAltUp = $"{BasePath}/icon-chevron-alt-up";
        public const string ChevronDown = $"{BasePath}/icon-chevron-down";
        public const string ChevronDownHover = $"{BasePath}/icon-chevron-down-hover";
        public const string ChevronLeft = $"{BasePath}/icon-chevron-left";
        public const string ChevronRight = $"{BasePath}/icon-chevron-right";
        public const string ChevronUp = $"{BasePath}/icon-chevron-up";
        public const string City = $"{BasePath}/icon-city";
        public const string Climb = $"{BasePath}/icon-climb";
        public const string ClockCircle = $"{BasePath}/icon-clock-circle";
        public const string ClockOutline = $"{BasePath}/icon-clock-outline";
        public const string Coast = $"{BasePath}/icon-coast";
        public const string Coin = $"{BasePath}/icon-coin";
        public const string CompanionApp = $"{BasePath}/icon-companion-app";
        public const string ControllableDevice = $"{BasePath}/icon-controllable-device";
        public const string Controller = $"{BasePath}/icon-controller";
        public const string Copy = $"{BasePath}/icon-copy";
        public const string Countryside = $"{BasePath}/icon-countryside";
        public const string CreditCardOutline = $"{BasePath}/icon-credit-card-outline";
        public const string Crowd = $"{BasePath}/icon-crowd";
        public const string CyclingUnlimited = $"{BasePath}/icon-cycling-unlimited";
        public const string Dashboard = $"{BasePath}/icon-dashboard";
        public const string Descent = $"{BasePath}/icon-descent";
        public const string DiamondStone = $"{BasePath}/icon-diamond-stone";
        public const string Distance = $"{BasePath}/icon-distance";
        /// <summary>
        /// DistanceLong and DistanceShort have no medium file in this class, unlike the three sized
        /// duration entries below.
        /// </summary>
        public const string DistanceLong = $"{BasePath}/icon-distance-long";
        public const string DistancePin = $"{BasePath}/icon-distance-pin";
        public const string DistancePinOutline = $"{BasePath}/icon-distance-pin-outline";
        public const string DistanceShort = $"{BasePath}/icon-distance-short";
        public const string DistanceToFinish = $"{BasePath}/icon-distance-to-finish";
        public const string DotsHorizontal = $"{BasePath}/icon-dots-horizontal";
        public const string DotsVertical = $"{BasePath}/icon-dots-vertical";
        public const string DoubleChevronDown = $"{BasePath}/icon-double-chevron-down";
        public const string DoubleChevronUp = $"{BasePath}/icon-double-chevron-up";
        public const string Download = $"{BasePath}/icon-download";
        public const string DownloadDone = $"{BasePath}/icon-download-done";
        public const string DownloadOutline = $"{BasePath}/icon-download-outline";
        public const string Drafting = $"{BasePath}/icon-drafting";
        public const string Drag = $"{BasePath}/icon-drag";
        public const string DragDots = $"{BasePath}/icon-drag-dots";
        public const string DragHorizontal = $"{BasePath}/icon-drag-horizontal";
        /// <summary>
        /// Same three duration file names as Bitmap and SearchPage, but these resolve under
        /// Images/Vector.
        /// </summary>
        public const string DurationLong = $"{BasePath}/icon-duration-long";
        public const string DurationMedium = $"{BasePath}/icon-duration-medium";
        public const string DurationShort = $"{BasePath}/icon-duration-short";
        public const string Edit = $"{BasePath}/icon-edit";
        public const string EditCircle = $"{BasePath}/icon-edit-circle";
        public const string EiffelTower = $"{BasePath}/icon-eiffel-tower";
        public const string Elevation = $"{BasePath}/icon-elevation";
        public const string ElevationToFinish = $"{BasePath}/icon-elevation-to-finish";
        public const string EmailOutline = $"{BasePath}/icon-email-outline";
        public const string Emoji = $"{BasePath}/icon-emoji";
        public const string EmojiOutline = $"{BasePath}/icon-emoji-outline";
        public const string Erg = $"{BasePath}/icon-erg";
        public const string Eta = $"{BasePath}/icon-eta";
        public const string Europe = $"{BasePath}/icon-europe";
        public const string Event = $"{BasePath}/icon-event";
        public const string EventPlus = $"{BasePath}/icon-event-plus";
        public const string EventReschedule = $"{BasePath}/icon-event-reschedule";
        public const string Exit = $"{BasePath}/icon-exit";
        public const string Eye = $"{BasePath}/icon-eye";
        public const string EyeDisabled = $"{BasePath}/icon-eye-disabled";
        public const string EyeDisabledOutline = $"{BasePath}/icon-eye-disabled-outline";
        public const string EyeOutline = $"{BasePath}/icon-eye-outline";
        public const string Filter = $"{BasePath}/icon-filter";
        public const string FilterControls = $"{BasePath}/icon-filter-controls";
        public const string FilterGrid = $"{BasePath}/icon-filter-grid";
        public const string Fire = $"{BasePath}/icon-fire";
        public const string Fold = $"{BasePath}/icon-fold";
        public const string Food = $"{BasePath}/icon-food";
        public const string Forest = $"{BasePath}/icon-forest";
        public const string Fullscreen = $"{BasePath}/icon-fullscreen";
        public const string Gauge = $"{BasePath}/icon-gauge";
        public const string GaugeAlt = $"{BasePath}/icon-gauge-alt";
        public const string GearSets = $"{BasePath}/icon-gear-sets";
        public const string GenderFemale = $"{BasePath}/icon-gender-female";
        public const string GenderMale = $"{BasePath}/icon-gender-male";
        public const string GenderNeutral = $"{BasePath}/icon-gender-neutral";
        public const string Ghost = $"{BasePath}/icon-ghost";
        public const string Glasses = $"{BasePath}/icon-glasses";
        public const string Gloves = $"{BasePath}/icon-gloves";
        public const string Google = $"{BasePath}/icon-google";
        public const string Gpx = $"{BasePath}/icon-gpx";
        public const string Gravel = $"{BasePath}/icon-gravel";
        public const string Group = $"{BasePath}/icon-group";
        public const string Handlebars = $"{BasePath}/icon-handlebars";
        public const string Handshake = $"{BasePath}/icon-handshake";
        public const string Heart = $"{BasePath}/icon-heart";
        public const string HeartOutline = $"{BasePath}/icon-heart-outline";
        public const string HeartRate = $"{BasePath}/icon-heart-rate";
        public const string HeartRateDisabled = $"{BasePath}/icon-heart-rate-disabled";
        public const string Height = $"{BasePath}/icon-height";
        public const string Helmet = $"{BasePath}/icon-helmet";
        public const string Home = $"{BasePath}/icon-home";
        public const string HomeOutline = $"{BasePath}/icon-home-outline";
        public const string If = $"{BasePath}/icon-if";
        public const string InfoCircle = $"{BasePath}/icon-info-circle";
        public const string InfoOutline = $"{BasePath}/icon-info-outline";
        public const string Instagram = $"{BasePath}/icon-instagram";
        public const string Ironman = $"{BasePath}/icon-ironman";
        public const string Keyboard = $"{BasePath}/icon-keyboard";
        public const string Lakeside = $"{BasePath}/icon-lakeside";
        public const string Language = $"{BasePath}/icon-language";
        public const string Lap = $"{BasePath}/icon-lap";
        public const string LapCadence = $"{BasePath}/icon-lap-cadence";
        public const string LapHr = $"{BasePath}/icon-lap-hr";
        public const string LapPower = $"{BasePath}/icon-lap-power";
        public const string LapSpeed = $"{BasePath}/icon-lap-speed";
        public const string LapTime = $"{BasePath}/icon-lap-time";
        public const string Layers = $"{BasePath}/icon-layers";
        public const string Lavuelta = $"{BasePath}/icon-lavuelta";
        public const string Leader = $"{BasePath}/icon-leader";
        public const string LeaderArrow = $"{BasePath}/icon-leader-arrow";
        public const string LeTourDesStations = $"{BasePath}/icon-le-tour-des-stations";
        public const string Letape = $"{BasePath}/icon-letape";
        public const string Linkedin = $"{BasePath}/icon-linkedin";
        public const string List = $"{BasePath}/icon-list";
        public const string Lock = $"{BasePath}/icon-lock";
        public const string Logout = $"{BasePath}/icon-logout";
        public const string LogoutAlt = $"{BasePath}/icon-logout-alt";
        public const string Magic = $"{BasePath}/icon-magic";
        public const string Map = $"{BasePath}/icon-map";
        public const string MapSearch = $"{BasePath}/icon-map-search";
        /// <summary>
        /// Vector's medals are common, first, second and third, while Bitmap has gold and silver.
        /// The two sets use different file names and do not map one to one.
        /// </summary>
        public const string MedalCommon = $"{BasePath}/icon-medal-common";
        public const string MedalFirst = $"{BasePath}/icon-medal-first";
        public const string MedalSecond = $"{BasePath}/icon-medal-second";
        public const string MedalThird = $"{BasePath}/icon-medal-third";
        public const string Membership = $"{BasePath}/icon-membership";
        public const string Menu = $"{BasePath}/icon-menu";
        public const string Minus = $"{BasePath}/icon-minus";
        public const string MobilePhone = $"{BasePath}/icon-mobile-phone";
        public const string Mountain = $"{BasePath}/icon-mountain";
        public const string MouseCursor = $"{BasePath}/icon-mouse-cursor";
        public const string Multilap = $"{BasePath}/icon-multilap";
        public const string Multisport = $"{BasePath}/icon-multisport";
        public const string NationalPark = $"{BasePath}/icon-national-park";
        public const string NewMessage = $"{BasePath}/icon-new-message";
        public const string NewWindow = $"{BasePath}/icon-new-window";
        public const string News = $"{BasePath}/icon-news";
        public const string No = $"{BasePath}/icon-no";
        public const string NoBold = $"{BasePath}/icon-no-bold";
        public const string NoCircle = $"{BasePath}/icon-no-circle";
        public const string NoDrafting = $"{BasePath}/icon-no-drafting";
        public const string NonArRoute = $"{BasePath}/icon-non-ar-route";
        public const string North = $"{BasePath}/icon-north";
        public const string Notification = $"{BasePath}/icon-notification";
        public const string NotificationActive = $"{BasePath}/icon-notification-active";
        public const string NotificationOutline = $"{BasePath}/icon-notification-outline";
        public const string NotificationSettings = $"{BasePath}/icon-notification-settings";
        public const string Np = $"{BasePath}/icon-np";
        public const string Official = $"{BasePath}/icon-official";
        public const string OmniMode = $"{BasePath}/icon-omni-mode";
        public const string OpenLeftPanel = $"{BasePath}/icon-open-left-panel";
        public const string PageFirst = $"{BasePath}/icon-page-first";
        public const string PageLast = $"{BasePath}/icon-page-last";
        public const string PacePartners = $"{BasePath}/icon-pace-partners";
        public const string Palm = $"{BasePath}/icon-palm";
        public const string Panorama = $"{BasePath}/icon-panorama";
        public const string Password = $"{BasePath}/icon-password";
        public const string Pause = $"{BasePath}/icon-pause";
        public const string Pedalitaly = $"{BasePath}/icon-pedalitaly";
        public const string Phone = $"{BasePath}/icon-phone";
        public const string PhoneCall = $"{BasePath}/icon-phone-call";
        public const string Pin = $"{BasePath}/icon-pin";
        public const string Play = $"{BasePath}/icon-play";
        public const string PlayRectangle = $"{BasePath}/icon-play-rectangle";
        public const string PlayCircle = $"{BasePath}/icon-play-circle";
        public const string Plus = $"{BasePath}/icon-plus";
        public const string PlusBold = $"{BasePath}/icon-plus-bold";
        public const string PlusSquare = $"{BasePath}/icon-plus-square";
        public const string Power = $"{BasePath}/icon-power";
        public const string PowerCircle = $"{BasePath}/icon-power-circle";
        public const string PowerDecrease = $"{BasePath}/icon-power-decrease";
        public const string PowerFocus = $"{BasePath}/icon-power-focus";
        public const string PowerIncrease = $"{BasePath}/icon-power-increase";
        public const string PowerSettings = $"{BasePath}/icon-power-settings";
        public const string PrDistance = $"{BasePath}/icon-pr-distance";
        public const string PrElevation = $"{BasePath}/icon-pr-elevation";
        public const string PrEnergy = $"{BasePath}/icon-pr-energy";
        public const string PrFtp = $"{BasePath}/icon-pr-ftp";
        public const string Profile = $"{BasePath}/icon-profile";
        /// <summary>
        /// ProgressThree comes before ProgressTwo because the list largely follows file names in
        /// alphabetical order; keeping that order makes entries easier to find when adding one.
        /// </summary>
        public const string ProgressOne = $"{BasePath}/icon-progress-one";
        public const string ProgressThree = $"{BasePath}/icon-progress-three";
        public const string ProgressTwo = $"{BasePath}/icon-progress-two";
        public const string PrPower = $"{BasePath}/icon-pr-power";
        public const string PrText = $"{BasePath}/icon-pr-text";
        public const string PrTime = $"{BasePath}/icon-pr-time";
        public const string Question = $"{BasePath}/icon-question";
        public const string QuestionBubble = $"{BasePath}/icon-question-bubble";
        public const string QuestionCircle = $"{BasePath}/icon-question-circle";
        public const string QuestionOutline = $"{BasePath}/icon-question-outline";
        public const string Queue = $"{BasePath}/icon-queue";
        public const string QueueMinus = $"{BasePath}/icon-queue-minus";
        public const string QueuePlus = $"{BasePath}/icon-queue-plus";
        public const string Race = $"{BasePath}/icon-race";
        public const string RaceBig = $"{BasePath}/icon-race-big";
        public const string RealityLevel = $"{BasePath}/icon-reality-level";
        public const string Reddit = $"{BasePath}/icon-reddit";
        public const string Refresh = $"{BasePath}/icon-refresh";
        public const string Remote = $"{BasePath}/icon-remote";
        public const string Reset = $"{BasePath}/icon-reset";
        public const string RideAthletic = $"{BasePath}/icon-ride-athletic";
        public const string RideDefault = $"{BasePath}/icon-ride-default";
        public const string RideDefaultAlt = $"{ImageSpace}/icon-ride-default-alt";
        public const string RideDefaultBold = $"{ImageSpace}/icon-ride-default-bold";
        public const string RideLater = $"{BasePath}/icon-ride-later";
        public const string RideLaterDone = $"{BasePath}/icon-ride-later-done";
        public const string RideLaterDoneAlt = $"{BasePath}/icon-ride-later-done-alt";
        public const string RideLaterMinus = $"{BasePath}/icon-ride-later-minus";
        public const string RideLaterPlus = $"{BasePath}/icon-ride-later-plus";
        public const string RideLaterPlusAlt = $"{BasePath}/icon-ride-later-plus-alt";
        public const string RideMotion = $"{BasePath}/icon-ride-motion";
        public const string RideSmartBike = $"{BasePath}/icon-ride-smart-bike";
        public const string RiderHead = $"{BasePath}/icon-rider-head";
        public const string RiderSweat = $"{BasePath}/icon-rider-sweat";
        public const string RideTrainer = $"{BasePath}/icon-ride-trainer";
        public const string RideWarning = $"{BasePath}/icon-ride-warning";
        public const string Riverside = $"{BasePath}/icon-riverside";
        public const string Route = $"{BasePath}/icon-route";
        /// <summary>
        /// RouteDisabled, like HeartRateDisabled, VideoDisabled and the other Disabled entries, is
        /// a separate file next to its base path, reached only through its own constant.
        /// </summary>
        public const string RouteDisabled = $"{BasePath}/icon-route-disabled";
        public const string RouteSegments = $"{BasePath}/icon-route-segments";
        public const string RouteTypeDownhill = $"{BasePath}/icon-route-type-downhill";
        public const string RouteTypeFlat = $"{BasePath}/icon-route-type-flat";
        public const string RouteTypeHilly = $"{BasePath}/icon-route-type-hilly";
        public const string RouteTypeMountain = $"{BasePath}/icon-route-type-mountain";
        /// <summary>
        /// SydenorLogo uses the same file name as Bitmap.Sydenor, but under the Vector root.
        /// </summary>
        public const string SydenorLogo = $"{BasePath}/icon-sydenor";
        public const string Rtl = $"{BasePath}/icon-rtl";
        public const string Ruler = $"{BasePath}/icon-ruler";
        public const string Running = $"{BasePath}/icon-running";
        public const string Search = $"{BasePath}/icon-search";
        public const string SearchGrid = $"{BasePath}/icon-search-grid";
        public const string SearchRoutes = $"{BasePath}/icon-search-routes";
        public const string SearchUser = $"{BasePath}/icon-search-user";
        public const string Segment = $"{BasePath}/icon-segment";
        public const string SegmentClimb = $"{BasePath}/icon-segment-climb";
        /// <summary>
        /// SegmentClimb1 to SegmentClimb5 and SegmentClimbHc are separate files whose path suffixes
        /// follow the member suffix; for example SegmentClimb3 is
        /// Images/Vector/icon-segment-climb-3. Unlike the wifi files in Devices, no format constant
        /// covers this set.
        /// </summary>
        public const string SegmentClimb1 = $"{BasePath}/icon-segment-climb-1";
        public const string SegmentClimb2 = $"{BasePath}/icon-segment-climb-2";
        public const string SegmentClimb3 = $"{BasePath}/icon-segment-climb-3";
        public const string SegmentClimb4 = $"{BasePath}/icon-segment-climb-4";
        public const string SegmentClimb5 = $"{BasePath}/icon-segment-climb-5";
        public const string SegmentClimbHc = $"{BasePath}/icon-segment-climb-hc";
        public const string SegmentRolling = $"{BasePath}/icon-segment-rolling";
        public const string SegmentSprint = $"{BasePath}/icon-segment-sprint";
        public const string Send = $"{BasePath}/icon-send";
        public const string Settings = $"{BasePath}/icon-settings";
        public const string SettingsControls = $"{BasePath}/icon-settings-controls";
        public const string Share = $"{BasePath}/icon-share";
        public const string Shoes = $"{BasePath}/icon-shoes";
        public const string Skip = $"{BasePath}/icon-skip";
        public const string Slope = $"{BasePath}/icon-slope";
        public const string SmartTrainer = $"{BasePath}/icon-smart-trainer";
        public const string Snapshot = $"{BasePath}/icon-snapshot";
        public const string SnapshotOutline = $"{BasePath}/icon-snapshot-outline";
        public const string Snow = $"{BasePath}/icon-snow";
        public const string Socks = $"{BasePath}/icon-socks";
        public const string Sort = $"{BasePath}/icon-sort";
        public const string SortAscending = $"{BasePath}/icon-sort-ascending";
        public const string SortDescending = $"{BasePath}/icon-sort-descending";
        public const string Speed = $"{BasePath}/icon-speed";
        public const string Star = $"{BasePath}/icon-star";
        public const string StarAlt = $"{BasePath}/icon-star-alt";
        public const string StarCircle = $"{BasePath}/icon-star-circle";
        public const string StarHalf = $"{BasePath}/icon-star-half";
        public const string StarHalfAlt = $"{BasePath}/icon-star-half-alt";
        public const string StarOutline = $"{BasePath}/icon-star-outline";
        public const string Stop = $"{BasePath}/icon-stop";
        public const string Stopwatch = $"{BasePath}/icon-stopwatch";
        public const string Strava = $"{BasePath}/icon-strava";
        public const string Subscription = $"{BasePath}/icon-subscription";
        /// <summary>
        /// The SummitClimb entries use the same numbering as the SegmentClimb set, 1 to 5 plus hc,
        /// and their file names differ only in summit versus segment.
        /// </summary>
        public const string SummitClimb1 = $"{BasePath}/icon-summit-climb-1";
        public const string SummitClimb2 = $"{BasePath}/icon-summit-climb-2";
        public const string SummitClimb3 = $"{BasePath}/icon-summit-climb-3";
        public const string SummitClimb4 = $"{BasePath}/icon-summit-climb-4";
        public const string SummitClimb5 = $"{BasePath}/icon-summit-climb-5";
        public const string SummitClimbHc = $"{BasePath}/icon-summit-climb-hc";
        /// <summary>
        /// C# identifiers cannot begin with a digit, so the file icon-10sec-power is exposed as
        /// TenSecPower and, below, icon-3sec-power as ThreeSecPower.
        /// </summary>
        public const string TenSecPower = $"{BasePath}/icon-10sec-power";
        public const string TextBubble = $"{BasePath}/icon-text-bubble";
        public const string TextBubbleDisabled = $"{BasePath}/icon-text-bubble-disabled";
        public const string TextBubbleOutline = $"{BasePath}/icon-text-bubble-outline";
        public const string ThreeSecPower = $"{BasePath}/icon-3sec-power";
        public const string ThumbDown = $"{BasePath}/icon-thumb-down";
        public const string ThumbUp = $"{BasePath}/icon-thumb-up";
        public const string ToggleDown = $"{BasePath}/icon-toggle-down";
        public const string ToggleUp = $"{BasePath}/icon-toggle-up";
        public const string TrainingAnalysis = $"{BasePath}/icon-training-analysis";
        public const string TrainingPeaks = $"{BasePath}/icon-training-peaks";
        public const string TrainingPlan = $"{BasePath}/icon-training-plan";
        public const string Trash = $"{BasePath}/icon-trash";
        public const string Trophy = $"{BasePath}/icon-trophy";
        public const string Tshirt = $"{BasePath}/icon-tshirt";
        public const string Tss = $"{BasePath}/icon-tss";
        public const string TssAlt = $"{BasePath}/icon-tss-alt";
        public const string Tutorial = $"{BasePath}/icon-tutorial";
        public const string Twitter = $"{BasePath}/icon-twitter";
        public const string UkCyclingEvents = $"{BasePath}/icon-uk-cycling-events";
        public const string Unfold = $"{BasePath}/icon-unfold";
        public const string Unlock = $"{BasePath}/icon-unlock";
        public const string Upload = $"{BasePath}/icon-upload";
        public const string User = $"{BasePath}/icon-user";
        public const string UserBigger = $"{BasePath}/icon-user-bigger";
        public const string UserCheck = $"{BasePath}/icon-user-check";
        public const string UserEdit = $"{BasePath}/icon-user-edit";
        public const string UserLogout = $"{BasePath}/icon-user-logout";
        public const string UserMinus = $"{BasePath}/icon-user-minus";
        public const string UserPlus = $"{BasePath}/icon-user-plus";
        public const string UserProfile = $"{BasePath}/icon-user-profile";
        public const string UserSettings = $"{BasePath}/icon-user-settings";
        public const string UserStar = $"{BasePath}/icon-user-star";
        public const string Video = $"{BasePath}/icon-video";
        public const string VideoDisabled = $"{BasePath}/icon-video-disabled";
        public const string Warning = $"{BasePath}/icon-warning";
        public const string WarningCircle = $"{BasePath}/icon-warning-circle";
        public const string WarningTriangle = $"{BasePath}/icon-warning-triangle";
        public const string Watch = $"{BasePath}/icon-watch";
        public const string Weight = $"{BasePath}/icon-weight";
        public const string WeightOutline = $"{BasePath}/icon-weight-outline";
        public const string WeightPower = $"{BasePath}/icon-weight-power";
        public const string WhatsNew = $"{BasePath}/icon-whats-new";
        public const string Whatsapp = $"{BasePath}/icon-whatsapp";
        public const string Wheel = $"{BasePath}/icon-wheel";
        public const string Wifi = $"{BasePath}/icon-wifi";
        public const string WifiProblem = $"{BasePath}/icon-wifi-problem";
        public const string Windows = $"{BasePath}/icon-windows";
        public const string WorkoutIcon = $"{BasePath}/icon-workout";
        public const string World = $"{BasePath}/icon-world";
        public const string WorldSign = $"{BasePath}/icon-world-sign";
        public const string Xp = $"{BasePath}/icon-xp";
        public const string XpAlt = $"{BasePath}/icon-xp-alt";
        public const string XpBorder = $"{BasePath}/icon-xp-border";
        public const string Yes = $"{BasePath}/icon-yes";
        public const string YesBold = $"{BasePath}/icon-yes-bold";
        public const string YesCircle1 = $"{BasePath}/icon-yes-circle 1";
        public const string YesCircle = $"{BasePath}/icon-yes-circle";
        public const string ZoomIn = $"{BasePath}/icon-zoom-in";
        public const string ZoomOut = $"{BasePath}/icon-zoom-out";
	}

	/// <summary>
	/// Holds the same three paths as Bitmap.WaitingSpinnerLarge, WaitingSpinnerMedium and
	/// WaitingSpinnerSmall, written out again as separate literals.
	/// </summary>
	public static class WaitingSpinner
	{
        /// <summary>
        /// Traced: Images/Design3 plus /icon-waiting-spinner-large; the three sizes differ only in
        /// the last word of the file name.
        /// </summary>
        public const string SpinnerLarge = $"{ImageSpace}/icon-waiting-spinner-large";
        public const string SpinnerMedium = $"{ImageSpace}/icon-waiting-spinner-medium";
        public const string SpinnerSmall = $"{ImageSpace}/icon-waiting-spinner-small";
	}
}
