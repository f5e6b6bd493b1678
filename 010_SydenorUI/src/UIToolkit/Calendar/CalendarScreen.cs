/*
 * Shows an overlay of upcoming training calendar days, with buttons that open the calendar in the
 * riders portal. LoadViews wires the backdrop, close, manage, open-calendar and try-again
 * controls, captures the day row template and starts loading. LoadAsync shows a loading view,
 * fetches the days from TrainingCalendarManager and then shows either the list or an error view,
 * where an empty result also counts as an error. After each await, both async paths check
 * root.panel and stop if the screen has been detached.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.TrainingCalendar;
using Sydenor.Backend.TrainingCalendar.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Calendar
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class CalendarScreen : UitkScreen, IScreen, IScaling<DashboardScaling>
    {
        private SydenorUrlProvider urlProvider;
        private TrainingCalendarManager calendarManager;
        
        private Button closeButton;
        private ScrollView scrollView;
        private VisualElement dayList;
        private VisualElement loadingView;
        private VisualElement errorView;
        
        private VisualTreeAsset dayAsset;

        public override string AnalyticName => "calendar";

        protected override bool ApplySafeRightOffset => true;

        bool IScreen.CloseWhenCovered => true;

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
            
            urlProvider = IoC.Get<SydenorUrlProvider>();
            // The calendar manager is resolved from the per-user container, while the URL provider
            // comes from the global IoC.
            calendarManager = IoC.Get<IUserContainer>().Get<TrainingCalendarManager>();
        }

        public override void OnEscape()
        {
            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            // Root
            root.AssertQ("Backdrop").Clicked(Close);
            
            // Header
            var header = root.AssertQ("Header");
            header.AssertQ<Button>("ManageButton").AsyncClicked(OpenRidersPortalCalendar, "manage");
            
            closeButton = header.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "close-button");
            
            // Body
            root.AssertQ<Button>("OpenCalendarButton").AsyncClicked(OpenRidersPortalCalendar, "open-calendar");
            
            scrollView = root.AssertQ<ScrollView>("ScrollView");
            dayList 
                = root.AssertQ("DayList");
            
            loadingView = root.AssertQ("LoadingView");
            
            errorView = root.AssertQ("ErrorView");
            errorView.AssertQ<Button>("TryAgainButton").Clicked(Load, "try-again");
            
            // Init
            dayAsset = dayList[0].GetTemplate();
            // The template must be captured from DayList's first child before this call, because
            // LoadAsync clears DayList before adding clones.
            Load();
        }

        private void Load()
        {
            // Starts the load without awaiting it; the try-again button calls this again for a
            // fresh attempt.
            LoadAsync().AsyncCall();
        }
        
        private async Task LoadAsync()
        {
            ShowLoading();
            
            List<CalendarDayData> days;
            try
            {
                // Any exception is logged and turned into null, so a failed fetch ends in the
                // error view like an empty one.
                days = await calendarManager.GetUpcomingDays();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to load the calendar days");
                days = null;
            }

            // A null panel means the screen left the UI while the fetch was pending, so no view is
            // touched.
            if (root.panel == null)
                return;

            // Null or zero days both show the error view; for example, an empty list gives the
            // try-again view, not an empty scroll list.
            if (days is not { Count: > 0 })
            {
                ShowError();
                return;
            }
            
            // Removes earlier rows, including the placeholder the template was read from.
            dayList.Clear();

            foreach (var day in days)
            {
                // Each day gets its own clone of the template, wrapped by CalendarDay.
                var calendarDay = new CalendarDay(dayAsset.CloneTree(), day);
                dayList.Add(calendarDay.Root);
            }
            
            ShowContent();
        }

        /// <summary>
        /// Loading does not ReScan, unlike ShowContent and ShowError.
        /// </summary>
        private void ShowLoading()
        {
            scrollView.SetDisplay(false);
            errorView.SetDisplay(false);

            loadingView.SetDisplay(true);
        }

        private void ShowContent()
        {
            loadingView.SetDisplay(false);
            errorView.SetDisplay(false);

            scrollView.SetDisplay(true);
            
            ReScan();
        }

        private void ShowError()
        {
            scrollView.SetDisplay(false);
            loadingView.SetDisplay(false);
            
            errorView.SetDisplay(true);
            
            ReScan();
        }

        private async Task OpenRidersPortalCalendar()
        {
            // Without an external browser, a QR dialog encodes the public URL and no authenticated
            // URL is requested.
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                var ridersPortalUrl = urlProvider.GetPublicUrl(RidersPortalAuthUrl.TrainingCalendar.ToPublic()).ToString();
                var qrDialogTitle = I18n.Get("RidersPortalQRDialogTitle");
                var qrModel = QRDialogViewModelFactory.CreateFromStringUrl(ridersPortalUrl, qrDialogTitle);
                    
                ShowDialog(QRDialog.Create(qrModel), true);
                return;
            }
            
            try
            {
                // The authenticated link is awaited, then dropped if the screen closed meanwhile.
                var accessUrl = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.TrainingCalendar);
                if (root.panel == null)
                    return;

                UIUtils.OpenUrl(accessUrl);
            }
            catch
            {
                // The backend is unaware, we fallback to simple sign-in flow
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.TrainingCalendar.ToPublic()));
            }
        }
        
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            navigation.Default = closeButton;
            
            // Every focusable element under root, found when navigation is set up, gets root as
            // its target in all four directions.
            var allFocusable = root.Query().Where(x => x.focusable).ToList();
            foreach (var focusable in allFocusable)
            {
                focusable.Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root);
            }
        }
    }
}
