/*
 * Provides the shared base for ride screens: virtual hooks that a screen type may not support log
 * a warning instead of failing, and the closing of a screen raises OnTrainingScreenClosed. It
 * keeps the left and right margins in step with the device safe area. It also drives the hidden,
 * preview-hidden and inactive classes on every widget field, finding those fields by reflection.
 * The widget list is cached on first read, so every widget field must be assigned before Widgets,
 * UpdateWidgetVisibility or SetHideUI is first used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Sydenor.Backend;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Training;
using Sydenor.UI.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Settings;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training
{
    public abstract class TrainingScreen : UitkScreen, IScaling<TrainingScaling>
    {
        public const float ToastBottomMargin = 196f;
        private const string RiderBannedToastId = "riderBannedToast";

        VisualElement leftScreenMargin;
        VisualElement rightScreenMargin;
        List<ITrainingScreenWidget> widgets;

        protected bool uiHidden;
        protected bool mockMode;
        protected BaseTrainingScreenController baseController;
        protected TrainingScreenSettings trainingScreenSettings;

        /// <summary>
        /// Holds the last value given to UpdateWidgetVisibility; SetHideUI passes it back so that
        /// hiding the UI leaves the inactive state unchanged.
        /// </summary>
        protected bool TrainingUiInactive { get; private set; }

        public event Action OnTrainingScreenClosed;
        public BaseTrainingScreenController BaseController => baseController;
        public abstract void SetNewTraining(IRealRiderTraining<BaseRouteRider> training);
        public abstract void PauseRide();
        public abstract void StartCountDown(ITraining training, float newCountDown, Func<float, bool> onCountDownUpdateFunc = null);
        public virtual void ResumeRideWithCountDown()
        {
            Log.Warn("Screen of type {Type} doesn't support ride resuming with countdown.", GetType().Name);
        }
        public virtual void ShowStartTrainingDialog()
        {
            Log.Warn("Screen of type {Type} doesn't support start training dialog.", GetType().Name);
        }

        public virtual void HideStartTrainingDialog()
        {
            Log.Warn("Screen of type {Type} doesn't support start training dialog.", GetType().Name);
        }

        /// <summary>
        /// Wraps the plain action in a completed-task function and forwards it, so a subclass that
        /// overrides only the Task overload handles both forms.
        /// </summary>
        public virtual void ShowFinishedPopUp(Action finishedAction = null)
        {
            ShowFinishedPopUp(async () =>
            {
                finishedAction?.Invoke();
                await Task.CompletedTask;
            });
        }
        
        public virtual void ShowFinishedPopUp(Func<Task> finishedAction = null)
        {
            Log.Warn("Screen of type {Type} doesn't support finished widget.", GetType().Name);
        }

        public virtual void HandleUserBanned(string userName, bool isMainRider)
        {
            Log.Warn("Screen of type {Type} doesn't support user ban mechanism.", GetType().Name);
        }
        /// <summary>
        /// Static, so a screen can raise the ban toast from any handler; the toast carries a fixed
        /// Id.
        /// </summary>
        protected static void ShowRiderBannedToast(string username)
        {
            var toast = new Toast(I18n.Get("LiveAntiCheatRiderBannedToast", username), ToastStyle.Warning.With(null, null, "Images/Vector/icon-rider-head"))
            {
                Id = RiderBannedToastId
            };
            toast.Show(null, true);
        }

        #region Unity Boilerplate

        /// <summary>
        /// Every ride screen gets its own mouse cursor component when it wakes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            gameObject.AddComponent<MouseCursorScript>();
        }

        #endregion

        #region Screen Boilerplate

        /// <summary>
        /// Subscribers are notified only after the base screen has closed.
        /// </summary>
        public override void Close()
        {
            base.Close();
            OnTrainingScreenClosed?.Invoke();
        }

        #endregion

        #region UI

        #region Visual Elements

        protected override void LoadViews()
        {
            base.LoadViews();
            leftScreenMargin = root.AssertQ("LeftScreenMargin");
            rightScreenMargin = root.AssertQ("RightScreenMargin");
        }

        #endregion

        #region Safe View

        /// <summary>
        /// Relative safe offsets are turned into percentages. For example, 0.05 becomes 5%. Below
        /// 0.001% the style is reset to Null, and a new Length is written only when the unit is not
        /// percent or the value moved by 0.001 or more, which avoids style writes on every call.
        /// </summary>
        protected override void ApplySafeOffset()
        {
            float leftOffset = SafeAreaHelper.GetRelativeLeftOffset() * 100.0f;
            float rightOffset = SafeAreaHelper.GetRelativeRightOffset() * 100.0f;

            // Apply left offset or reset style keyword for negligible percent keyword
            if(leftOffset < 0.001f)
                leftScreenMargin.style.minWidth = StyleKeyword.Null;
            else if(leftScreenMargin.style.minWidth.value.unit != LengthUnit.Percent ||
                    Mathf.Abs(leftScreenMargin.style.minWidth.value.value - leftOffset) >= 0.001f)
                leftScreenMargin.style.minWidth = new Length(leftOffset, LengthUnit.Percent);

            // Apply right offset or reset style keyword for negligible percent keyword
            if(rightOffset < 0.001f)
                rightScreenMargin.style.minWidth = StyleKeyword.Null;
            else if(rightScreenMargin.style.minWidth.value.unit != LengthUnit.Percent ||
                    Mathf.Abs(rightScreenMargin.style.minWidth.value.value - rightOffset) >= 0.001f)
                rightScreenMargin.style.minWidth = new Length(rightOffset, LengthUnit.Percent);
        }

        #endregion

        /// <summary>
        /// Stores the flag before updating widgets, because UpdateWidgetVisibility reads uiHidden.
        /// </summary>
        public virtual void SetHideUI(bool hide)
        {
            uiHidden = hide;
            // The companion app shows whether the ride's interface is visible.
            Caliburn.Micro.IoC.Get<ISignalRAppStateProvider>()?.SetGuiState(!hide);
            UpdateWidgetVisibility(TrainingUiInactive);

            var bottomGradient = root.Q("BottomGradient");
            bottomGradient?.SetDisplay(!hide);
        }
        /// <summary>
        /// In mock mode uiHidden is ignored and a widget's own visibility is shown through
        /// ui-preview-hidden. Otherwise ui-hidden is set when the UI is hidden or the widget opts
        /// out. Each mode clears the other mode's class, so switching modes leaves no stale class.
        /// </summary>
        protected virtual void UpdateWidgetVisibility(bool inactive)
        {
            TrainingUiInactive = inactive;
            
            foreach (var widget in Widgets)
            {
                var root = widget.Root;
                root.AddToClassList("hide-ui-affected");
                var visible = widget is not ICustomizableVisibility customWidget ||
                              customWidget.GetWidgetVisibility();
                
                if (mockMode)
                {
                    root.RemoveFromClassList("ui-hidden");
                    root.EnableInClassList("ui-preview-hidden", !visible);
                }
                else
                {
                    root.RemoveFromClassList("ui-preview-hidden");
                    root.EnableInClassList("ui-hidden", uiHidden || !visible);
                }

                // Unity engine already disables controls that have been blocked (that don't accept input), but for our UI we need to do that manually
                root.EnableInClassList("inactive", TrainingUiInactive);
            }

            // Runs ReScan at once and again after 500 ms through the scheduler.
            ReScan();

            // Ensure NavRails are also updated (but with a delay, as some of the widgets might be responsible
            // for showing/hiding the rider list widgets completely - and we can't always count on InstantAnimations == true)
            root.schedule.Execute(ReScan).ExecuteLater(500);
        }

        /// <summary>
        /// Applies the same rule as the non-mock branch above, so navigation lists match what is
        /// actually shown.
        /// </summary>
        protected bool IsWidgetVisible(ITrainingScreenWidget widget)
        {
            return !uiHidden && (widget is not ICustomizableVisibility customWidget ||
                              customWidget.GetWidgetVisibility());
        }

        /// <summary>
        /// Reflection on the runtime type finds its own fields and inherited public or protected
        /// ones, but not private fields declared in intermediate base classes. A field that is
        /// still null when this is first read stays null in the cached list, and the loop in
        /// UpdateWidgetVisibility then throws on widget.Root.
        /// </summary>
        protected List<ITrainingScreenWidget> Widgets
        {
            get
            {
                return widgets ??= GetType().GetFields(
                        BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                    .Where(x => typeof(ITrainingScreenWidget).IsAssignableFrom(x.FieldType) &&
                                typeof(UitkTemplateScript).IsAssignableFrom(x.FieldType))
                    .Select(x => (ITrainingScreenWidget)x.GetValue(this)).ToList();
            }
        }

        /// <summary>
        /// Only valid in mock mode, where it logs an error and does nothing otherwise. Opacity is
        /// zeroed as well as display, so the element stays invisible even if display is later set
        /// back.
        /// </summary>
        protected void TryHideMockWidget(VisualElement element)
        {
            if (!mockMode)
            {
                Log.Error("HideMockWidget called on non-mock screen.");
                return;
            }

            if (element == null)
                return;

            element.style.opacity = 0.0f;
            element.SetDisplay(false);
        }

        #endregion

        #region Settings

        /// <summary>
        /// Relies on trainingScreenSettings having been set by the subclass;
        /// SpectatorTrainingScreen sets it in Init.
        /// </summary>
        protected void OpenSettingsScreen(bool realityLevelModified = false)
        {
            InRideSettingsScreen screen = UitkScreensManager.Instance.InstantiateScreen<InRideSettingsScreen>();
            screen.Set(trainingScreenSettings, realityLevelModified);
            Screens.Push(screen);
        }

        #endregion

        #region Scaling

        /// <summary>
        /// The explicit interface members forward to protected virtuals, so subclasses can set
        /// resolution limits without exposing them publicly; the base returns null for both.
        /// </summary>
        Vector2Int? IScaling.MinimumReferenceResolution => MinimumReferenceResolution;
        Vector2Int? IScaling.MaximumReferenceResolution => MaximumReferenceResolution;

        protected virtual Vector2Int? MinimumReferenceResolution => null;
        protected virtual Vector2Int? MaximumReferenceResolution => null;

        #endregion
    }
}
