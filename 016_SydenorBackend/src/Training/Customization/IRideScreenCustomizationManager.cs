/*
 * Holds ride screen customization: a global scale and a just-ride UI visibility flag, plus a
 * customization object for each widget kept separately per RideScreenVariant. Each widget has a
 * getter keyed by variant and a setter keyed by the same variant. A setter takes a callback that
 * is handed that widget's customization, so reads and writes for one widget always go through the
 * same variant key. Scale and visibility have their own plain getters and setters without a
 * variant.
 */
using System;

namespace Sydenor.Backend.Training.Customization
{
    public interface IRideScreenCustomizationManager
    {
        /// <summary>
        /// Scale is a float shared by every variant. SetScale is its matching write.
        /// </summary>
        float GetScale();
        bool GetJustRideUIVisibility();
        
        /// <summary>
        /// Keyed by variant, so the Route, Workout, Watch and Tutorial screens can each hold their
        /// own settings for this widget.
        /// </summary>
        NearbyRidersWidgetCustomization GetNearbyRidersWidget(RideScreenVariant variant);
        RiderLabelsCustomization GetRiderLabels(RideScreenVariant variant);
        MainWidgetCustomization GetMainWidget(RideScreenVariant variant);
        ClimbWidgetCustomization GetClimbWidget(RideScreenVariant variant);
        PauseButtonWidgetCustomization GetPauseButtonWidget(RideScreenVariant variant);
        FocusModeScreenCustomization GetFocusModeScreenWidget(RideScreenVariant variant);
        RouteClimbsWidgetCustomization GetRouteClimbsWidget(RideScreenVariant variant);
        DraftingWidgetCustomization GetDraftingWidget(RideScreenVariant variant);
        WorkoutProgressWidgetCustomization GetWorkoutProgressWidget(RideScreenVariant variant);
        InRideInstructionsWidgetCustomization GetInRideInstructionsWidget(RideScreenVariant variant);

        /// <summary>
        /// SetScale and SetJustRideUIVisibility take plain values and no variant, unlike the widget
        /// setters below.
        /// </summary>
        void SetScale(float scale);
        void SetJustRideUIVisibility(bool visibility);
        
        /// <summary>
        /// Widget setters receive a callback that is handed the variant's customization object to
        /// modify, instead of taking a replacement object. The matching Get call with the same
        /// variant reads it.
        /// </summary>
        void SetNearbyRidersWidget(RideScreenVariant variant, Action<NearbyRidersWidgetCustomization> changeAction);
        void SetRiderLabels(RideScreenVariant variant, Action<RiderLabelsCustomization> changeAction);
        void SetMainWidget(RideScreenVariant variant, Action<MainWidgetCustomization> changeAction);
        void SetClimbWidget(RideScreenVariant variant, Action<ClimbWidgetCustomization> changeAction);
        void SetPauseButtonWidget(RideScreenVariant variant, Action<PauseButtonWidgetCustomization> changeAction);
        void SetFocusModeScreenWidget(RideScreenVariant variant, Action<FocusModeScreenCustomization> changeAction);
        void SetRouteClimbsWidget(RideScreenVariant variant, Action<RouteClimbsWidgetCustomization> changeAction);
        void SetDraftingWidget(RideScreenVariant variant, Action<DraftingWidgetCustomization> changeAction);
        void SetWorkoutProgressWidget(RideScreenVariant variant, Action<WorkoutProgressWidgetCustomization> changeAction);
        void SetInRideInstructionsWidget(RideScreenVariant variant, Action<InRideInstructionsWidgetCustomization> changeAction);
    }
}
