/*
 * Shows a short-lived overlay popup that lists pace partners after a group adjustment, with either
 * an increase or a decrease indicator. LoadViews looks up the named elements, keeps the list's
 * first child as the row template and then empties the list. SetPartners rebuilds the rows and
 * restarts a four-second auto-close timer. Closing by timer, by escape or by a backdrop click all
 * go through Close, which invokes OnClose after the base close.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.PacePartners
{
    public class PacePartnerAdjustPopupScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private VisualElement backdrop;
        private VisualElement increaseAction;
        private VisualElement decreaseAction;
        private VisualElement pacePartnerList;
        private VisualTreeAsset pacePartnerAsset;

        public override string AnalyticName => "pace-partner-adjust-popup";
        protected override bool ApplySafeRightOffset => true;

        public Action OnClose { get; set; }

        /// <summary>
        /// Holds the pending auto-close so a later SetPartners call can pause it before scheduling
        /// a new one.
        /// </summary>
        private IVisualElementScheduledItem scheduledClose;

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        public override void OnEscape()
        {
            Close();
        }

        public override void Close()
        {
            base.Close();
            // Runs after base.Close, so listeners react only once the screen has already closed.
            OnClose?.Invoke();
        }

        public void SetPartners(List<(int Id, float Wkg)> partners, bool increased)
        {
            increaseAction.SetDisplay(increased);
            decreaseAction.SetDisplay(!increased);
            pacePartnerList.Clear();
            foreach (var p in partners)
            {
                AddPacePartner(p.Id, p.Wkg);
            }

            // Pausing the old item makes each refresh extend the popup's life. A call made 3
            // seconds into a timer keeps the popup open until 4 seconds after that call, so about
            // 7 seconds in total.
            scheduledClose?.Pause();
            scheduledClose = root.schedule.Execute(() => { Close(); });

            // The delay is in milliseconds, so the popup closes 4 seconds after the latest
            // SetPartners call.
            scheduledClose.ExecuteLater(4000);
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            backdrop = root.AssertQ("Backdrop");
            increaseAction = root.AssertQ("IncreaseAction");
            decreaseAction = root.AssertQ("DecreaseAction");
            pacePartnerList = root.AssertQ("PacePartnerList");
            // The list's first child serves only as the template source and is removed on the next
            // line. AddPacePartner instantiates every row from this template.
            pacePartnerAsset = pacePartnerList[0].GetTemplate();
            pacePartnerList.Clear();
            backdrop.Clicked(OnEscape);
            ReScan();
        }

        private void AddPacePartner(int id, float wkg)
        {
            var (res, name) = PacePartnerRidersFactory.GetProfileData(id);
            var el = pacePartnerAsset.Instantiate();
            // The factory supplies a Resources path, and the texture is loaded separately for each
            // row.
            el.AssertQ("AvatarImage").style.backgroundImage = Resources.Load<Texture2D>(res);
            el.AssertQ<Label>("NameLabel").text = name;
            el.AssertQ<Label>("Power").text = Units.FormatWkg(wkg);
            pacePartnerList.Add(el);
        }
    }
}
