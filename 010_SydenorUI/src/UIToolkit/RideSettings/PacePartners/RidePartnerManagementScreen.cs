/*
 * Shows three groups of ride partners (adaptive pace partners, pacing pace partners with power and
 * ETA, and virtual partners) and sends every add, edit, delete and group power tap to the
 * controller made in CreateController. LoadViews looks up the sections, takes row templates from
 * sample children, empties the lists and shows loading placeholders. The controller later calls
 * the Reload methods, which rebuild the rows, swap loading for content and call ReScan. Pacing
 * rows are kept by id in ppItems so SetPpCalculating can update them later. Init passes route and
 * ride state to the controller and hides virtual partners while riding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.RideSettings.PacePartners
{
    using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
    public class RidePartnerManagementScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Holds only pacing rows, keyed by pace partner id. Adaptive rows are never stored, so
        /// SetPpCalculating ignores adaptive ids. ReloadPacePartners clears and refills it together
        /// with pacingPpsList, so the two stay in step.
        /// </summary>
        private readonly Dictionary<int, VisualElement> ppItems = new();

        private VisualElement backdrop;
        private Button backButton;
        private VisualTreeAsset pacePartnerItemAsset;
        private VisualElement adaptiveSectionContent;
        private VisualElement adaptiveSectionLoading;
        private VisualElement adaptivePpsList;
        private Button addAdaptiveButton;
        private VisualElement pacingSectionContent;
        private VisualElement pacingSectionLoading;
        private VisualElement pacingPpsList;
        private Button addPacingButton;
        private VisualElement pacingGroupManagement;
        private VisualElement virtualPartnersSection;
        private VisualElement virtualPartnersContent;
        private VisualElement virtualPartnersLoading;
        private VisualElement virtualPartnerList;
        private VisualTreeAsset virtualPartnerAsset;
        private Button addUserPassButton;
        private RidePartnerManagementScreenController controller;
        /// <summary>
        /// Cached by Init so that ReloadPacePartners can decide whether the group power buttons are
        /// shown.
        /// </summary>
        private bool inRide;

        public Action OnCloseAction { get; set; }

        public override string AnalyticName => "ride-partner-management";
        protected override bool ApplySafeRightOffset => true;

        /// <summary>
        /// Assigns the field as a side effect. LoadViews binds controller methods as method groups,
        /// which read the instance at bind time, so controller must be set before LoadViews runs.
        /// </summary>
        protected override UitkScreenController CreateController() =>
            controller = gameObject.AddComponent<RidePartnerManagementScreenController>();

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
        }
        
        public override void OnEscape() => Close();
        
        /// <summary>
        /// Runs the base close first and only then notifies the caller through OnCloseAction, which
        /// may be null.
        /// </summary>
        public override void Close()
        {
            base.Close();
            OnCloseAction?.Invoke();
        }

        /// <summary>
        /// Should be called once the screen exists, because it reads the controller created with
        /// it. Virtual partners are hidden for the whole in-ride case, while their section's
        /// loading placeholder stays in the tree.
        /// </summary>
        public void Init(int routeId, bool inRide, PacePartnerManager manager = null)
        {
            this.inRide = inRide;
            controller.Init(routeId, inRide, manager);

            virtualPartnersSection.SetDisplay(!inRide);
        }

        /// <summary>
        /// Unknown ids return silently. This covers adaptive partners and ids removed by a later
        /// reload. While calculating, the value label is swapped for the spinner and the
        /// "suggested" style is dropped. It comes back only if the controller reports the power as
        /// auto calculated.
        /// </summary>
        public void SetPpCalculating(int ppId, bool calculating)
        {
            if (!ppItems.TryGetValue(ppId, out var item))
            {
                return;
            }

            item.EnableInClassList("suggested", !calculating && controller.IsAutoCalculated(ppId));
            
            var power = item.AssertQ("Power");
            power.AssertQ<Label>("Value").SetDisplay(!calculating);
            power.AssertQ("Spinner").SetDisplay(calculating);
        }

        /// <summary>
        /// Clears ppItems and the pacing list before rebuilding, so ids from an earlier load don't
        /// keep stale rows. Both reload methods set both add buttons, so whichever reload runs last
        /// decides their visibility.
        /// </summary>
        public void ReloadPacePartners(List<(int Id, string Name, string AvatarUrl, TimeSpan Eta, float WkG)> pps, bool allowAddPacePartner,
            bool allowAddAdaptivePacePartner)
        {
            ppItems.Clear();
            pacingPpsList.Clear();
            foreach (var pp in pps)
            {
                AddPacePartner(pp.Id, pp.AvatarUrl, pp.Name, pp.WkG, pp.Eta);
            }
            
            addAdaptiveButton.SetDisplay(allowAddAdaptivePacePartner);
            addPacingButton.SetDisplay(allowAddPacePartner);
            pacingSectionLoading.SetDisplay(false);
            pacingSectionContent.SetDisplay(true);
            
            // Group power buttons appear only in a ride with at least one pacing partner. For
            // example, in a ride with an empty list they stay hidden, and SetUpNavigation then
            // leaves groupMinus and groupPlus null.
            pacingGroupManagement.SetDisplay(inRide && pps.Count > 0);

            ReScan();
        }

        /// <summary>
        /// Passing no power or ETA makes AddPacePartner treat each entry as adaptive. ppItems is
        /// not touched here because adaptive rows aren't indexed.
        /// </summary>
        public void ReloadAdaptivePacePartners(List<(int Id, string Name, string AvatarUrl)> pps, bool allowAddPacePartner, bool allowAddAdaptivePacePartner)
        {
            adaptivePpsList.Clear();
            foreach (var pp in pps)
            {
                AddPacePartner(pp.Id, pp.AvatarUrl, pp.Name);
            }
            
            addAdaptiveButton.SetDisplay(allowAddAdaptivePacePartner);
            addPacingButton.SetDisplay(allowAddPacePartner);
            adaptiveSectionLoading.SetDisplay(false);
            adaptiveSectionContent.SetDisplay(true);

            ReScan();
        }

        /// <summary>
        /// The personal record entry, when enabled, is added before the chosen partners, so it is
        /// always the first row.
        /// </summary>
        public void ReloadVirtualPartners()
        {
            virtualPartnerList.Clear();

            if (controller.ShowPersonalRecord)
            {
                AddVirtualPartner(controller.PersonalRecordVirtualPartner);
            }
            
            foreach (var cvp in controller.ChosenVirtualPartners)
            {
                AddVirtualPartner(cvp);
            }
            
            virtualPartnersLoading.SetDisplay(false);
            virtualPartnersContent.SetDisplay(true);
            ReScan();
        }

        public void OpenedFromRideMenu()
        {
            controller.SetFlagOpenedFromRideMenu();
        }

        /// <summary>
        /// A row is adaptive exactly when wkg is null. ReloadAdaptivePacePartners relies on this by
        /// omitting it. Pacing and adaptive rows share one template and differ by the "adaptive"
        /// class. The avatar comes from Resources by path, unlike virtual partners, which use a
        /// RemoteImage URL.
        /// </summary>
        private void AddPacePartner(int id, string avatarUrl, string name, float? wkg = null, TimeSpan? eta = null)
        {
            var item = pacePartnerItemAsset.Instantiate();

            var adaptive = wkg == null;
            item.EnableInClassList("adaptive", adaptive);

            item.AssertQ("AvatarImage")
                .style.backgroundImage = Resources.Load<Texture2D>(avatarUrl);
            
            item.AssertQ<Label>("NameLabel").text = name;
            
            // The ETA block shows only for a positive duration. For example, null or TimeSpan.Zero
            // hides it, while 90 seconds shows TimeFormatter.Format(90).
            var hasEta = eta is { } someEta && someEta > TimeSpan.Zero;
            item.AssertQ("Eta").SetDisplay(hasEta);
            if (hasEta)
            {
                item.AssertQ("Eta").AssertQ<Label>("Value").text = TimeFormatter.Format(eta.Value.TotalSeconds);
            }

            if (wkg != null)
            {
                item.AssertQ("Power").AssertQ<Label>("Value").text = Units.FormatWkg(wkg.Value);
            }
            
            item.AssertQ<Button>("EditButton").Clicked(() => controller.EditPacePartner(id));
            // Captures the adaptive flag so the controller knows which kind of partner to remove.
            item.AssertQ<Button>("DeleteButton").Clicked(() => controller.RemovePacePartner(id, adaptive));
            
            if (adaptive)
            {
                adaptivePpsList.Add(item);
            }
            else
            {
                ppItems[id] = item;
                pacingPpsList.Add(item);
                // A row built while its power is still being calculated starts with the spinner
                // showing. Otherwise it only gets the "suggested" style check.
                if (controller.IsPpCalculating(id))
                {
                    SetPpCalculating(id, true);
                }
                else
                {
                    item.EnableInClassList("suggested", controller.IsAutoCalculated(id));
                }
            }
        }

        /// <summary>
        /// Each virtual partner row is built already marked "selected", since only chosen partners
        /// and the personal record are listed.
        /// </summary>
        private void AddVirtualPartner(VirtualPartnerData vp)
        {
            var containerTemplate = virtualPartnerAsset.Instantiate();
            containerTemplate.AddToClassList("rider-item");
            containerTemplate.AddToClassList("selected");

            containerTemplate.AssertQ<RemoteImage>("AvatarImage").Url = vp.UserAvatarUrl;
            containerTemplate.AssertQ<Label>("NameLabel").text = vp.UserName;
            containerTemplate.AssertQ("Time").AssertQ<Label>("Value").text =
                TimeFormatter.Format(vp.Duration.TotalSeconds);

            containerTemplate.AssertQ("Power").AssertQ<Label>("Value").text =
                Units.FormatWkg(vp.AveragePowerPerKg);

            // The lambda captures the data object itself, so the controller receives the same
            // instance it supplied.
            containerTemplate.AssertQ<Button>("DeleteButton").Clicked(() => controller.RemoveVirtualPartner(vp));

            // Comparing with true hides the icon unless IsFriend is exactly true.
            containerTemplate.AssertQ("FriendsIcon").SetDisplay(vp.IsFriend == true);

            virtualPartnerList.Add(containerTemplate);
        }

        /// <summary>
        /// The layout ships each list with a sample child. Its template is reused for new rows and
        /// the sample is removed. The pacing list has no template of its own and reuses the
        /// adaptive row template. All sections start in the loading state until their Reload method
        /// runs.
        /// </summary>
        protected override void LoadViews()
        {
            base.LoadViews();
            
            backdrop = root.AssertQ("Backdrop");
            backButton = root.AssertQ<Button>("BackButton");
            
            var adaptiveSection = root.AssertQ("AdaptiveSection");
            adaptiveSectionLoading = adaptiveSection.AssertQ("Loading");
            adaptiveSectionContent = adaptiveSection.AssertQ("AdaptiveContent");
            adaptivePpsList = adaptiveSectionContent.AssertQ("List");
            addAdaptiveButton = adaptiveSectionContent.AssertQ<Button>("AddButton");
            // Requires the layout's adaptive list to contain at least one child, otherwise the
            // index fails.
            pacePartnerItemAsset = adaptivePpsList[0].GetTemplate();
            adaptivePpsList.Clear();

            var pacingSection = root.AssertQ("PacingSection");
            pacingSectionLoading = pacingSection.AssertQ("Loading");
            pacingSectionContent = pacingSection.AssertQ("PacingContent");
            pacingGroupManagement = pacingSectionContent.AssertQ("GroupManagement");
            pacingPpsList = pacingSectionContent.AssertQ("List");
            pacingPpsList.Clear();
            addPacingButton = pacingSectionContent.AssertQ<Button>("AddButton");
            pacingGroupManagement.AssertQ<Button>("MinusButton").Clicked(() => controller.GroupAdjustRiderPower(false));
            pacingGroupManagement.AssertQ<Button>("PlusButton").Clicked(() => controller.GroupAdjustRiderPower(true));

            virtualPartnersSection = root.AssertQ("VirtualPartnersSection");
            virtualPartnersLoading = virtualPartnersSection.AssertQ("Loading");
            virtualPartnersContent = virtualPartnersSection.AssertQ("VirtualPartnersContent");
            virtualPartnerList = virtualPartnersContent.AssertQ("List");
            virtualPartnerAsset = virtualPartnerList[0].GetTemplate();
            virtualPartnerList.Clear();
            addUserPassButton = virtualPartnersContent.AssertQ<Button>("AddButton");

            backdrop.Clicked(OnEscape);
            backButton.Clicked(OnEscape);
            addAdaptiveButton.Clicked(controller.AddAdaptivePacePartner);
            addPacingButton.Clicked(controller.AddPacePartner);
            addUserPassButton.Clicked(controller.ShowVirtualPartnerSelectionScreen);

            adaptiveSectionLoading.SetDisplay(true);
            adaptiveSectionContent.SetDisplay(false);
            pacingSectionLoading.SetDisplay(true);
            pacingSectionContent.SetDisplay(false);
            virtualPartnersLoading.SetDisplay(true);
            virtualPartnersContent.SetDisplay(false);
        }

        /// <summary>
        /// Each direction is given a sequence of candidates, starting with the nearest element and
        /// followed by farther ones. FirstOrDefault, LastOrDefault and ElementAtOrDefault yield
        /// null for empty lists or out-of-range neighbours, and hidden group buttons stay null. In
        /// both cases the later candidates in the sequence are what remain.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            navigation.Default = backButton;
            
            var adaptivePps = adaptivePpsList.Children().ToList();
            var pacingPps = pacingPpsList.Children().ToList();
            
            VisualElement groupMinus = null;
            VisualElement groupPlus = null;
            
            backButton.Navigation(navigation)
                .Down(addAdaptiveButton, adaptivePps.FirstOrDefault(), addPacingButton, pacingPps.FirstOrDefault(), addUserPassButton);
            
            addAdaptiveButton.Navigation(navigation)
                .Up(backButton)
                .Down(adaptivePps.FirstOrDefault(), addPacingButton, addUserPassButton);
            
            // The group buttons are linked only while displayed. That display state is decided in
            // ReloadPacePartners from inRide and the partner count.
            if (pacingGroupManagement.GetDisplay())
            {
                groupMinus = pacingGroupManagement.AssertQ<Button>("MinusButton");
                groupPlus = pacingGroupManagement.AssertQ<Button>("PlusButton");
                
                groupMinus.Navigation(navigation)
                    .Right(groupPlus)
                    .Up(addPacingButton, adaptivePps.LastOrDefault(), addAdaptiveButton, backButton)
                    .Down(pacingPps.FirstOrDefault(), addUserPassButton);

                groupPlus.Navigation(navigation)
                    .Left(groupMinus)
                    .Up(addPacingButton, adaptivePps.LastOrDefault(), addAdaptiveButton, backButton)
                    .Down(pacingPps.FirstOrDefault(), addUserPassButton);
            }
            
            // Only each adaptive row's delete button gets links. For example, with two rows, row 0
            // moving up gets ElementAtOrDefault(-1), which is null, followed by addAdaptiveButton.
            // Row 1 moving down gets null, followed by addPacingButton.
            for (var adaptiveIdx = 0; adaptiveIdx < adaptivePps.Count; adaptiveIdx++)
            {
                adaptivePps[adaptiveIdx].AssertQ<Button>("DeleteButton").Navigation(navigation)
                    .Up(adaptivePps.ElementAtOrDefault(adaptiveIdx - 1), addAdaptiveButton, backButton)
                    .Down(adaptivePps.ElementAtOrDefault(adaptiveIdx + 1), addPacingButton, groupPlus, pacingPps.FirstOrDefault(), addUserPassButton);
            }
            
            addPacingButton.Navigation(navigation)
                .Up(adaptivePps.LastOrDefault(), addAdaptiveButton, backButton)
                .Down(groupPlus, pacingPps.FirstOrDefault(), addUserPassButton);

            // Pacing rows have edit and delete side by side, linked left and right. Both share the
            // same up and down candidates, which climb past the group buttons and the adaptive
            // section when there is no previous row.
            for (var pacingIdx = 0; pacingIdx < pacingPps.Count; pacingIdx++)
            {
                var pp = pacingPps[pacingIdx];

                var edit = pp.AssertQ<Button>("EditButton");
                var delete = pp.AssertQ<Button>("DeleteButton");

                edit.Navigation(navigation)
                    .Right(delete)
                    .Up(pacingPps.ElementAtOrDefault(pacingIdx - 1), groupPlus, addPacingButton, adaptivePps.LastOrDefault(), addAdaptiveButton, backButton)
                    .Down(pacingPps.ElementAtOrDefault(pacingIdx + 1), addUserPassButton);

                delete.Navigation(navigation)
                    .Left(edit)
                    .Up(pacingPps.ElementAtOrDefault(pacingIdx - 1), groupPlus, addPacingButton, adaptivePps.LastOrDefault(), addAdaptiveButton, backButton)
                    .Down(pacingPps.ElementAtOrDefault(pacingIdx + 1), addUserPassButton);
            }

            // Read after the pacing links are set up. The add button leads down into this list,
            // and each row's delete button chains up to the previous row or back to the add
            // button.
            var vps = virtualPartnerList.Children().ToList();
            
            addUserPassButton.Navigation(navigation)
                .Up(pacingPps.LastOrDefault(), groupPlus, addPacingButton, adaptivePps.LastOrDefault(), addAdaptiveButton, backButton)
                .Down(vps.FirstOrDefault());
            
            for (var vpIdx = 0; vpIdx < vps.Count; vpIdx++)
            {
                vps[vpIdx].AssertQ<Button>("DeleteButton").Navigation(navigation)
                    .Up(vps.ElementAtOrDefault(vpIdx - 1), addUserPassButton)
                    .Down(vps.ElementAtOrDefault(vpIdx + 1));
            }
        }
    }
}
