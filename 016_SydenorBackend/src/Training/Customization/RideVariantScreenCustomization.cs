/*
 * Groups the settings of every widget on one ride screen variant, one object per widget, each
 * created by its field initializer. The copy constructor replaces every field with a copy made by
 * that widget's copy constructor. CreateDefault builds each widget that has a factory through its
 * own CreateDefault and passes the variant along.
 */
namespace Sydenor.Backend.Training.Customization
{
    public class RideVariantScreenCustomization
    {
        /// <summary>
        /// Every widget object is created eagerly, so no field is null after the parameterless
        /// constructor unless it is later overwritten.
        /// </summary>
        public MainWidgetCustomization MainWidget = new MainWidgetCustomization();
        public NearbyRidersWidgetCustomization NearbyRidersWidget = new NearbyRidersWidgetCustomization();
        public RiderLabelsCustomization RiderLabels = new RiderLabelsCustomization();
        public ClimbWidgetCustomization ClimbWidget = new ClimbWidgetCustomization();
        public DraftingWidgetCustomization DraftingWidget = new DraftingWidgetCustomization();
        public PauseButtonWidgetCustomization PauseButtonWidget = new PauseButtonWidgetCustomization();
        public RouteClimbsWidgetCustomization RouteClimbsWidget = new RouteClimbsWidgetCustomization();
        public WorkoutProgressWidgetCustomization WorkoutProgressWidget = new WorkoutProgressWidgetCustomization();
        public InRideInstructionsWidgetCustomization InRideInstructionsWidget = new InRideInstructionsWidgetCustomization();
        public FocusModeScreenCustomization FocusModeScreenWidget = new FocusModeScreenCustomization();
        
        public RideVariantScreenCustomization() { }

        public RideVariantScreenCustomization(RideVariantScreenCustomization other)
        {
            // other must not be null, and neither may its widget fields, because the shown widget
            // copy constructors read their argument's fields directly. Each copy is a new object,
            // so editing a widget on the copy leaves the source untouched.
            MainWidget = new MainWidgetCustomization(other.MainWidget);
            NearbyRidersWidget = new NearbyRidersWidgetCustomization(other.NearbyRidersWidget);
            RiderLabels = new RiderLabelsCustomization(other.RiderLabels);
            ClimbWidget = new ClimbWidgetCustomization(other.ClimbWidget);
            DraftingWidget = new DraftingWidgetCustomization(other.DraftingWidget);
            WorkoutProgressWidget = new WorkoutProgressWidgetCustomization((other.WorkoutProgressWidget));
            InRideInstructionsWidget = new InRideInstructionsWidgetCustomization((other.InRideInstructionsWidget));
            PauseButtonWidget = new PauseButtonWidgetCustomization((other.PauseButtonWidget));
            FocusModeScreenWidget = new FocusModeScreenCustomization(other.FocusModeScreenWidget);
            RouteClimbsWidget = new RouteClimbsWidgetCustomization(other.RouteClimbsWidget);
        }

        /// <summary>
        /// WorkoutProgressWidget and InRideInstructionsWidget are not set here, so they keep their
        /// initializer values: heart rate hidden and instructions visible.
        /// </summary>
        public static RideVariantScreenCustomization CreateDefault(RideScreenVariant variant)
        {
            return new RideVariantScreenCustomization()
            {
                MainWidget = MainWidgetCustomization.CreateDefault(variant),
                NearbyRidersWidget = NearbyRidersWidgetCustomization.CreateDefault(variant),
                RiderLabels = RiderLabelsCustomization.CreateDefault(variant),
                ClimbWidget = ClimbWidgetCustomization.CreateDefault(variant),
                DraftingWidget = DraftingWidgetCustomization.CreateDefault(variant),
                PauseButtonWidget = PauseButtonWidgetCustomization.CreateDefault(variant),
                RouteClimbsWidget = RouteClimbsWidgetCustomization.CreateDefault(variant),
                FocusModeScreenWidget = FocusModeScreenCustomization.CreateDefault(variant)
            };
        }
    }
}
