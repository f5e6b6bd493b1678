/*
 * Lays an editing overlay over each customizable ride-screen widget and lets the user toggle
 * widget visibility, zoom the whole training layout within fixed bounds, reset changes and open
 * the rider-labels editor. LoadViews must run before SetWidgets: it takes the overlay template
 * from the first child of the overlay box and empties the box, and SetWidgets then clones that
 * template once per widget through WidgetOverlayControl.CreateFor. The scale is stored in the
 * customization manager. Every zoom change goes through UpdateScale, which asks the screen stack
 * to reapply scaling, refreshes the zoom button states and realigns the overlays. Overlays follow
 * their widgets through GeometryChangedEvent callbacks that Close unregisters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.RiderLabels;
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Caliburn.Micro;
using Sydenor.Backend.Training.Customization;

namespace Sydenor.UI.UIToolkit.Training.Customization
{
    /// <summary>
    /// Carries the newly chosen power unit for other riders, so the screen can update the
    /// rider-labels preview without reading the unit back from the nearby-riders widget settings.
    /// </summary>
    public class OtherRidersPowerUnitChangedMessage
    {
        public OtherRidersPowerUnit NewUnit { get; }

        public OtherRidersPowerUnitChangedMessage(OtherRidersPowerUnit newUnit)
        {
            NewUnit = newUnit;
        }
    }

    public class CustomizationScreen: UitkScreen, IScaling<DashboardScaling>, IHandle<OtherRidersPowerUnitChangedMessage>
    {
        /// <summary>
        /// Each zoom step multiplies or divides the stored scale by this factor, and the result is
        /// clamped to the limits below: from 1.0 one step in gives 1.03, and from 1.39 it gives 1.4
        /// instead of 1.4317.
        /// </summary>
        private const float ZoomStepMultiplier = 1.03f;
        private const float MinimumScale = 0.7f;
        private const float MaximumScale = 1.4f;

        /// <summary>
        /// Overlays are kept at least this tall and at least this far from the top and bottom of
        /// the overlay box, so small widgets near an edge still get an overlay of usable size.
        /// </summary>
        private const int MinimumWidgetOverlayYSize = 130;
        private const int WidgetOverlayYPadding = 32;

        private VisualTreeAsset widgetOverlayControlAsset;
        private Label titleLabel;
        private VisualElement background;
        private VisualElement widgetBox;
        private Button zoomIncreaseButton;
        private Button zoomDecreaseButton;
        private Button finishButton;
        private Button resetButton;
        
        private VisualElement riderLabelsImage;
        private Button riderLabelsEditButton;
        private VisualElement riderLabelsBox;

        public override string AnalyticName => "training-customization";
        /// <summary>
        /// Holds one overlay per customizable widget, in the order SetWidgets received the widgets.
        /// It starts empty, so handlers that run before SetWidgets see no overlays.
        /// </summary>
        private List<WidgetOverlayControl> widgetOverlays = new();
        private IRideScreenCustomizationManager customizationManager;
        /// <summary>
        /// Stored by SetWidgets and used afterwards to read the rider-label settings for the same
        /// variant and to open the rider-labels editor for it.
        /// </summary>
        private RideScreenVariant rideScreenVariant;

        /// <summary>
        /// The minimum reference resolution is used for showing all widgets
        /// When user wants to cover the entire video frame we can zoom in a bit
        /// over this minimum
        /// </summary>
        Vector2Int? IScaling.MinimumReferenceResolution =>
            new Vector2Int(1600, 720);

        public Action OnClose { get; set; }
        public Action OnWidgetVisibilityUpdate { get; set; }

        /// <summary>
        /// Marks the screen as an overlay and resolves the customization manager from the IoC
        /// container; the scale and rider-label methods below rely on it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            background = root.AssertQ("ScreenBackground");
            widgetBox = background.AssertQ("WidgetsOverlays");
            // The overlay box holds one sample instance of the overlay template in the layout. Its
            // template is kept for cloning and the sample is then removed, so the box starts
            // empty. If the box had no child, First would throw.
            widgetOverlayControlAsset = widgetBox.Children().First().GetTemplate();
            widgetBox.Clear();

            titleLabel = root.AssertQ<Label>("Title");

            var zoomBox = root.AssertQ("ZoomBox");
            zoomIncreaseButton = zoomBox.AssertQ<Button>("IncreaseButton");
            zoomDecreaseButton = zoomBox.AssertQ<Button>("DecreaseButton");
            
            finishButton = root.AssertQ<Button>("FinishButton");
            resetButton = root.AssertQ<Button>("ResetButton");
            
            riderLabelsBox = root.AssertQ("RiderLabels");
            riderLabelsImage = riderLabelsBox.AssertQ("RiderLabelsImage");
            riderLabelsEditButton = riderLabelsBox.AssertQ<Button>("EditButton");
            riderLabelsEditButton.Clicked(ShowRiderLabelsCustomizationScreen, "show-rider-labels-customization");
            
            finishButton.Clicked(Finish);
            resetButton.Clicked(ResetChanges);

            zoomIncreaseButton.Clicked(() => ModifyZoom(ZoomStepMultiplier));
            // Zooming out divides by the same factor, so one step in followed by one step out
            // returns to the same scale unless clamping intervened.
            zoomDecreaseButton.Clicked(() => ModifyZoom(1.0f / ZoomStepMultiplier));

            // Any resize of the screen root repositions every overlay, because overlay coordinates
            // are absolute within the background.
            root.RegisterCallback<GeometryChangedEvent>(_ => UpdateOverlayPositions());
        }

        /// <summary>
        /// Builds overlays for the given widgets and drops widgets that expose none of the
        /// customization interfaces. It then adds the overlays to the box and sets their initial
        /// position and visibility; a widget without ICustomizableVisibility counts as visible.
        /// Finally it refreshes the rider-labels preview, rescans and applies the stored scale.
        /// </summary>
        public void SetWidgets(RideScreenVariant variant, List<UitkTemplateScript> widgets)
        {
            rideScreenVariant = variant;
            titleLabel.text = variant == RideScreenVariant.Workout ? I18n.Get("CustomizationScreenTitleWorkout").ToUpper() : I18n.Get("CustomizationScreenTitleRide").ToUpper();
            widgetOverlays = widgets
               .Select(x => WidgetOverlayControl.CreateFor(x, widgetOverlayControlAsset))
               .Where(x => x != null)
               .ToList();
            foreach (var widgetOverlay in widgetOverlays)
            {
                // Realigns this overlay whenever its widget's layout changes; Close removes this
                // callback.
                widgetOverlay.Widget.Root.RegisterCallback<GeometryChangedEvent>(WidgetHookup);
                widgetBox.Add(widgetOverlay.Root);
                SetOverlayPosition(widgetOverlay);
                var widgetVisible =
                    (widgetOverlay.Widget as ICustomizableVisibility)?.GetWidgetVisibility() ?? true;
                widgetOverlay.UpdateVisibility(widgetVisible);
                // The overlay only reports the requested state. This handler applies it to the
                // widget, then refreshes every overlay and notifies the owner through
                // VisibilitiesUpdated.
                widgetOverlay.OnSwitchVisibility = (widget, visible) =>
                {
                    if (widget is ICustomizableVisibility v)
                    {
                        v.SetWidgetVisibility(visible);
                    }
                    VisibilitiesUpdated(variant);
                };
            }
            UpdateRiderLabelsPreviewImage();
            ReScan();
            UpdateScale();
        }

        private void UpdateOverlayPositions()
        {
            widgetOverlays.ForEach(SetOverlayPosition);
        }

        /// <summary>
        /// Stores the clamped new scale in the manager and reapplies it through UpdateScale.
        /// </summary>
        private void ModifyZoom(float multiplier)
        {
            var newValue = Mathf.Clamp(customizationManager.GetScale() * multiplier, MinimumScale, MaximumScale);
            customizationManager.SetScale(newValue);
            UpdateScale();
        }

        private void RefreshZoomButtons()
        {
            // Manage zoom buttons enabled/disabled state. 
            // We allow user to zoom but only in such way that widgets would not overlap.
            
            var screenRes = Platform.ScreenResolution;
            // Compares the horizontal extent the layout covers at the current scale with the
            // extents one step in and one step out would give, using the real screen aspect ratio.
            var referenceResolution = Scaler.TrainingScaling.ReferenceResolution;
            var currentFrustumSize = ApplyExpandResolution(screenRes, referenceResolution);
            var currentMultiplier = customizationManager.GetScale();
            var zoomInMultiplierValue = Mathf.Clamp(currentMultiplier * ZoomStepMultiplier, MinimumScale, MaximumScale);
            var zoomOutMultiplierValue = Mathf.Clamp(currentMultiplier / ZoomStepMultiplier, MinimumScale, MaximumScale);
            var zoomInScalingSettings = Scaler.GetTrainingScaling(zoomInMultiplierValue);
            var zoomOutScalingSettings = Scaler.GetTrainingScaling(zoomOutMultiplierValue);
            var zoomInFrustumSize = ApplyExpandResolution(screenRes, zoomInScalingSettings.ReferenceResolution);
            var zoomOutFrustumSize = ApplyExpandResolution(screenRes, zoomOutScalingSettings.ReferenceResolution);
            var defaultScalingSettings =
                Scaler.GetTrainingScaling(RideScreenCustomization.DefaultRideScreenScalingMultiplier());

            // A step counts only if it changes the horizontal extent by more than one unit in the
            // right direction: zooming in must narrow it and zooming out must widen it.
            var canZoomIn = currentFrustumSize.x - 1 > zoomInFrustumSize.x;
            var canZoomOut = currentFrustumSize.x + 1 < zoomOutFrustumSize.x;

            // Each button also stays enabled while the current reference resolution is larger (for
            // zoom in) or smaller (for zoom out) than the one at the default multiplier, compared
            // by squared length.
            zoomIncreaseButton.SetSoftEnabled(canZoomIn || referenceResolution.sqrMagnitude > defaultScalingSettings.ReferenceResolution.sqrMagnitude);
            zoomDecreaseButton.SetSoftEnabled(canZoomOut || referenceResolution.sqrMagnitude < defaultScalingSettings.ReferenceResolution.sqrMagnitude);
        }

        /// <summary>
        /// <u>4.1.2 Frustum extent limit information</u><br/>
        /// By default, the Belsadex for Unity plugin provides vertical expansion, and the angle of view which is left-right based is maintained.<br/>
        /// <a href="https://opendocs.belsadex.com/developer-resources/belsadex-unity/v1/tutorials/camera-support"/><br/>
        /// This means that <see cref="Scaler.TrainingScaling.ReferenceResolution"/> is not actually a horizontal viewport size by default
        /// (it is, but only on reference aspect ratio of 16:9)
        /// This method replicates BelsadexCamera.applyExpandResolution(float2). It is easier to make sure anyway.
        /// </summary>
        /// <param name="screenRes">Screen resolution.</param>
        /// <param name="refRes">Reference resolution</param>
        /// <returns>Equivalent horizontal extent</returns>
        private static Vector2 ApplyExpandResolution(Vector2 screenRes, Vector2 refRes)
        {
            // When the screen is wider than the reference aspect ratio, the reference height is
            // kept and the width grows to match the screen. A 2560x1080 screen with a 1600x900
            // reference gives 900 / 1080 * 2560 = 2133.3 by 900.
            if (screenRes.x / screenRes.y > refRes.x / refRes.y)
            {
                return new Vector2(refRes.y / screenRes.y * screenRes.x, refRes.y);
            }

            // Otherwise the reference width is kept and the height grows instead: a 1600x1200
            // screen with the same reference gives 1600 by 1200.
            return new Vector2(refRes.x, refRes.x / screenRes.x * screenRes.y);
        }

        private void ShowRiderLabelsCustomizationScreen()
        {
            // Opens the rider-labels editor for the current variant and hands it
            // UpdateRiderLabelsPreviewImage, so the preview on this screen can be refreshed from
            // the editor.
            var riderLabelsScreen = UitkScreensManager.Instance.InstantiateScreen<RiderLabelsCustomizationScreen>();
            riderLabelsScreen.Init(rideScreenVariant, UpdateRiderLabelsPreviewImage);
            Screens.Push(riderLabelsScreen);
        }
        
    
        /// <summary>
        /// Shows the stored rider-label settings in the preview image through USS classes. Hidden
        /// labels get only off; visible labels get powerbar as configured and at most one of wkg or
        /// ftp.
        /// </summary>
        private void UpdateRiderLabelsPreviewImage()
        {
            var labels = customizationManager.GetRiderLabels(rideScreenVariant);
            if (!labels.Visibility)
            {
                riderLabelsImage.EnableInClassList("off", true);
                riderLabelsImage.RemoveFromClassList("wkg");
                riderLabelsImage.RemoveFromClassList("ftp");
                riderLabelsImage.RemoveFromClassList("powerbar");
                return;
            }
            
            riderLabelsImage.EnableInClassList("off", false);
            riderLabelsImage.EnableInClassList("powerbar", labels.PowerBarVisibility);
            // The unit comes from the nearby-riders widget settings, while whether the value is
            // shown comes from the label settings.
            UpdateRidersLabelsPowerUnit(customizationManager.GetNearbyRidersWidget(rideScreenVariant).IndicatorUnit, labels.PowerValueVisibility);
        }
        
        private void UpdateRidersLabelsPowerUnit(OtherRidersPowerUnit indicatorUnit, bool showValue)
        {
            // wkg and ftp never apply together, since the unit has a single value. Both are
            // cleared when the power value is hidden or the unit is neither of these two.
            riderLabelsImage.EnableInClassList("wkg", showValue && indicatorUnit == OtherRidersPowerUnit.PowerPerWeight);
            riderLabelsImage.EnableInClassList("ftp", showValue && indicatorUnit == OtherRidersPowerUnit.Ftp);
        }
        private void ResetZoom()
        {
            customizationManager.SetScale(RideScreenCustomization.DefaultRideScreenScalingMultiplier());
            UpdateScale();
        }

        private void UpdateScale()
        {
            // SetScale based on user preferences.
            // It also updates button states because it is expected that this method is called after current scale changes.
            UIController.Instance.ScreenStack.ScalingSettingsChanged();
            // Runs after the screen stack has been told about the new scaling, then realigns the
            // overlays directly instead of waiting only for geometry events.
            RefreshZoomButtons();
            UpdateOverlayPositions();
        }

        private void WidgetHookup(GeometryChangedEvent e)
        {
            // Finds the overlay whose widget root raised the event and realigns only that overlay.
            var widgetOverlayControl = widgetOverlays.FirstOrDefault(x => x.Widget.Root == e.target);
            if (widgetOverlayControl.Widget != null)
            {
                SetOverlayPosition(widgetOverlayControl);
            }
        }

        private void SetOverlayPosition(WidgetOverlayControl item)
        {
            // Maps the widget's content rectangle into background coordinates and raises the
            // height to the minimum while keeping it centred on the widget. It then shifts the
            // overlay so it stays inside the padded overlay box.
            var widget = item.Widget.Root;
            var root = item.Root;
            var newSize = widget.contentRect;
            var relativeRect = widget.ChangeCoordinatesRelatively(background, newSize);
            var fixedHeight = Mathf.Max(relativeRect.height, MinimumWidgetOverlayYSize);
            // A widget 80 high at y 40 gets height 130 and y = 40 + (80 - 130) / 2 = 15, which the
            // top check below raises to 32.
            var newY = relativeRect.yMin + (relativeRect.height - fixedHeight) / 2;
            var backgroundHeight = widgetBox.contentRect.height;
            if (newY < WidgetOverlayYPadding)
            {
                newY = WidgetOverlayYPadding;
            }
            // In a box 720 high, a widget 80 high at y 650 gives y 625 and a bottom edge of 755,
            // past 688, so y becomes 720 - 32 - 130 = 558. The bottom check runs last, so an
            // overlay taller than the padded box ends up above the top padding.
            if (newY + fixedHeight > backgroundHeight - WidgetOverlayYPadding)
            {
                newY = backgroundHeight - WidgetOverlayYPadding - fixedHeight;
            }
            // Left and width follow the widget exactly; only the vertical placement is adjusted.
            root.style.left = relativeRect.xMin;
            root.style.top = newY;
            root.style.width = relativeRect.width;
            root.style.height = fixedHeight;
        }
        private void VisibilitiesUpdated(RideScreenVariant variant)
        {
            foreach (var widgetOverlay in widgetOverlays)
            {
                // Reads each widget's own visibility rather than the toggled value, then notifies
                // the owner once after all overlays are refreshed.
                var widgetVisible = (widgetOverlay.Widget as ICustomizableVisibility)?.GetWidgetVisibility() ?? true;
                widgetOverlay.UpdateVisibility(widgetVisible);
            }

            OnWidgetVisibilityUpdate();
        }
        private void ResetChanges()
        {
            // Restores the default scale, makes every widget that has a visibility setting visible
            // and hides every heart-rate graph. It notifies the owner once, after all overlays are
            // reset, and leaves the rider-label settings unchanged.
            ResetZoom();
            foreach (var widgetOverlay in widgetOverlays)
            {
                // Reset visibility
                if (widgetOverlay.Widget is ICustomizableVisibility v)
                {
                    v.SetWidgetVisibility(true);
                }
                widgetOverlay.UpdateVisibility(true);
                if (widgetOverlay.Widget is ICustomizableHeartRate)
                {
                    widgetOverlay.SetHrWidgetVisibility(false);
                }
            }
            OnWidgetVisibilityUpdate();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Finish gets focus by default. Every overlay and every button can move to any other
            // overlay or button, and also to the rider-labels edit button when that button is
            // displayed.
            navigation.Default = finishButton;
            var buttons = new List<Button> { zoomIncreaseButton, zoomDecreaseButton, finishButton, resetButton };
            var overlays = widgetOverlays?.ToList();
            var allTargets = overlays.Select(x => x.Root).Concat(buttons)
                .ToList();
            if(riderLabelsEditButton.GetDisplayInHierarchy())
            {
                allTargets.Add(riderLabelsEditButton);
            }
            overlays.ForEach(x => x.AutoNestedNavigation(navigation, allTargets, allTargets, allTargets, allTargets));
            buttons.ForEach(b => b.Navigation(navigation)
                .Left(allTargets)
                .Right(allTargets)
                .Up(allTargets)
                .Down(allTargets));
            if (riderLabelsEditButton.GetDisplayInHierarchy())
            {
                // The rider-labels edit button navigates relative to the whole screen root rather
                // than the explicit target list.
                riderLabelsEditButton.Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root);
            }
        }

        public override void OnEscape()
        {
            Close();
        }

        private void Finish()
        {
            Close();
        }

        public override void Close()
        {
            // Removes the geometry callbacks added in SetWidgets before closing, then notifies the
            // owner. Finish and Escape both end here, and changes already stored are kept.
            foreach (var widgetOverlayControl in widgetOverlays)
            {
                widgetOverlayControl.Widget.Root.UnregisterCallback<GeometryChangedEvent>(WidgetHookup);
            }

            base.Close();
            OnClose?.Invoke();
        }

        void IHandle<OtherRidersPowerUnitChangedMessage>.Handle(OtherRidersPowerUnitChangedMessage message)
        {
            // Updates only the power-unit classes of the preview, and only while rider labels are
            // visible; when they are hidden, the preview keeps its off state.
            var labelsCustomization = customizationManager.GetRiderLabels(rideScreenVariant);
            if (labelsCustomization.Visibility)
            {
                UpdateRidersLabelsPowerUnit(message.NewUnit, labelsCustomization.PowerValueVisibility);
            }
        }
    }
}
