/*
 * Shows an overlay where the user picks a sort key and an ascending or descending order, then
 * hands the result back through OnSortApply. SetSort must run first: it stores the settings,
 * builds one SortingScreenButton per supported key from a template taken out of the scroll view,
 * and marks the current key and order. Clicks on key buttons and changes on the order switch each
 * replace the private sort value with an updated copy. SetAsActiveSortingButton disables the
 * switch and forces the order when a key supports only one order. Apply sends the edited settings,
 * Reset sends the defaults, and both then close the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Sort;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;


namespace Sydenor.UI.UIToolkit.Search.Sort
{
    public class SortingScreen: UitkScreen, IScaling<DashboardScaling>
    {
        private ToggleButtonGroup orderSwitch;
        private Button closeButton;
        private Button applyButton;
        private Button resetButton;
        private Button backgroundButton;
        /// <summary>
        /// Filled by PopulateSortingItems and null until SetSort runs, so the reset and selection
        /// loops depend on SetSort having been called.
        /// </summary>
        private SortingScreenButton[] sortingItems;
        private VisualElement scrollList;
        private int nSortingOptions;

        /// <summary>
        /// Working copy of the settings; every edit replaces it through With, and only the apply
        /// and reset handlers send it out.
        /// </summary>
        private SortSettings sort;
        private VisualTreeAsset sortingButtonTemplate;

        /// <summary>
        /// Dispatch a new SortSettings object on ApplyButton clicked
        /// 
        /// scr: SortSettings
        /// </summary>
        public Action<SortSettings> OnSortApply;
        protected override bool ApplySafeRightOffset { get; } = true;


        public override void OnEscape()
        {
            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            closeButton = root.AssertQ<Button>("CloseButton");
            backgroundButton = root.AssertQ<Button>("BackgroundButton");
            applyButton = root.AssertQ<Button>("ApplyButton");
            resetButton = root.AssertQ<Button>("ResetButton");
            orderSwitch = root.AssertQ<ToggleButtonGroup>("Switch");
            scrollList = root.AssertQ("SortingOptionsScrollView");

            // The first child of the scroll view serves as the item template, so it must be read
            // before the Clear below removes it.
            sortingButtonTemplate = scrollList[0].GetTemplate();
            scrollList.Clear(); // Clear the default one in the UIDocument

          
            orderSwitch.RegisterValueChangedCallback(evt => OnOrderSwitchChanged(evt.newValue));
            orderSwitch.delegatesFocus = false;//We don't want que focus to be delayed to one of the buttons since we want to change both either the right or left
            // Submit on the focused switch flips between the two orders; stopping propagation
            // keeps the event from reaching other handlers.
            orderSwitch.RegisterCallback<NavigationSubmitEvent>(evt =>
            {
                ToggleSection();
                evt.StopPropagation();
            }, TrickleDown.NoTrickleDown);
            
            closeButton.Clicked(Close);
            backgroundButton.Clicked(Close);
       
            applyButton.Clicked(() =>
            {
                OnSortApply?.Invoke(sort);
                Close();
            });
            // Reset sends the default settings at once rather than waiting for apply.
            resetButton.Clicked(() =>
            {
                ResetSort();
                OnSortApply?.Invoke(sort);
                Close();
            });
        }

        private void ToggleSection()
        {
            var activeOrder = GetActiveSortOrder();
            // Example: if the first toggle is on, the active order is Descending and the switch
            // moves to Ascending.
            var newOrder = activeOrder == SortOrder.Descending ? SortOrder.Ascending : SortOrder.Descending;
            SetOrderType(newOrder);
        }

        /// <summary>
        /// Reads toggle 0 as Descending and toggle 1 as Ascending; with neither on, Descending is
        /// assumed.
        /// </summary>
        private SortOrder GetActiveSortOrder()
        {
            var state = orderSwitch.value;
            if (state[0])
                return SortOrder.Descending; 
            if (state[1])
                return SortOrder.Ascending; 

            return SortOrder.Descending;
        }

        private void OnOrderSwitchChanged(ToggleButtonGroupState evtNewValue)
        {
            // Collects the indices of the active toggles; the first one decides the order, using
            // the same 0 = Descending, 1 = Ascending mapping as SetOrderType.
            var activeIds = evtNewValue.GetActiveOptions(stackalloc int[evtNewValue.length]);

            var sortOrder = activeIds[0] == 0 ? SortOrder.Descending : SortOrder.Ascending;
            SetOrderType(sortOrder);
        }
        
        /// <summary>
        /// <b>orderId</b>:
        /// 
        /// 0 == highest,
        /// 1 == smallest
        /// </summary>
        /// <param name="orderId"></param>
        private void SetInitialOrder(int orderId)
        {
            //orderId is being used as a farse boolean in this case
            orderSwitch.SetValueWithoutNotify(new ToggleButtonGroupState((ulong)(1 << orderId), 2));
        }

        private void PopulateSortingItems(IReadOnlyList<string> keys)
        {
            // Rebuilds from scratch, so calling SetSort again replaces both the old buttons and
            // the array.
            scrollList.Clear();

            nSortingOptions = keys.Count;
            sortingItems = new SortingScreenButton[nSortingOptions];

            var index = 0;
            foreach (var sortingKey in keys)
            {
                // Each button captures its own key, so a click routes that key to
                // SelectedOrderType.
                var button = new SortingScreenButton(
                    sortingButtonTemplate.CloneTree(),
                    sortingKey,
                    () => SelectedOrderType(sortingKey)
                );

                scrollList.Add(button.Root);
                sortingItems[index] = button;
                index++;
            }
        }


        /// <summary>
        /// Down from the apply and reset buttons leads back to the close button, so vertical
        /// navigation wraps from the bottom of the screen to the top.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = applyButton;
            
            closeButton.Navigation(navigation)
                .Up(applyButton)
                .Down(orderSwitch, scrollList);

            // Queries the buttons currently in the scroll view; each one gets the same up and down
            // targets.
            scrollList.Query<Button>().ToList().ForEach(x =>
            {
                x.Navigation(navigation)
                    .Up(scrollList, orderSwitch, closeButton)
                    .Down(scrollList,applyButton, resetButton);

            });

            orderSwitch.Navigation(navigation)
                .Up(closeButton)
                .Down(scrollList, applyButton, resetButton);

            resetButton.Navigation(navigation)
                .Left(applyButton)
                .Down(closeButton)
                .Up(scrollList,orderSwitch, closeButton);

            applyButton.Navigation(navigation)
                .Right(resetButton)
                .Down(closeButton)
                .Up(scrollList, orderSwitch, closeButton);
        }

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
        }

        public void SetSort(SortSettings aSort)
        {
            sort = aSort;
            
            // Buttons are built before any visual state is set, since the reset and selection
            // loops walk sortingItems.
            PopulateSortingItems(sort.Options.SupportedSortKeys);

            SetOrderType(sort.SortOrder);
            ResetSortingButtonsVisualState();

            // Runs after SetOrderType so that a key with only one supported order overrides the
            // order taken from the settings.
            SetAsActiveSortingButton(aSort.SortKey);

            ReScan();
        }


        private void SetOrderType(SortOrder sortOrder)
        {
            // Maps the order to a toggle index, Descending 0 and Ascending 1. For Ascending the
            // mask is 1 << 1 = 2, turning on the second toggle. The switch is set without notify,
            // so OnOrderSwitchChanged is not called back.
            var sortOrderId = sortOrder == SortOrder.Descending ? 0 : 1;
            SetInitialOrder(sortOrderId);
            sort = sort.With(sortOrder: sortOrder);
        }

        /// <summary>
        /// Stores the clicked key in the working settings and moves the selected highlight to it;
        /// the order switch is then re-checked for that key.
        /// </summary>
        private void SelectedOrderType(string sortKey)
        {
            sort = sort.With(sortKey);
            SetAsActiveSortingButton(sortKey);
        }
        

        private void ResetSort()
        {
            // Replaces the working settings with their defaults and clears every button highlight.
            sort = sort.Default;
            ResetSortingButtonsVisualState();
        }

        private void ResetSortingButtonsVisualState()
        {
            foreach (var sortingItem in sortingItems)
            {
                sortingItem.ResetSelection();
            }
        }

        private void SetAsActiveSortingButton(string sortingButtonKey)
        {
            foreach (var sortingItem in sortingItems)
            {
                sortingItem.UpdateVisualState(sortingButtonKey);
            }

            // Example: a key with two supported orders leaves the switch enabled and the order
            // unchanged; a key with one disables the switch and sets that single order.
            var orderings = SortSettingsOptions.GetSupportedOrders(sortingButtonKey);

            orderingEnabled = orderings.Count == 2;
            orderSwitch.SetEnabled(orderingEnabled);

            if (orderingEnabled) return;
            
            SetOrderType(orderings[0]);
        }

        /// <summary>
        /// True while the active key supports both orders; set only in SetAsActiveSortingButton.
        /// </summary>
        private bool orderingEnabled = true;
    }

    /// <summary>
    /// Wraps one cloned template item: sets its label text and icon from the key, forwards clicks
    /// to the given action and toggles the selected class.
    /// </summary>
    public class SortingScreenButton : UitkTemplateScript
    {
        private readonly Button sortingScreenButton;
        private readonly string sortingKey;
        private bool selected; 

        public SortingScreenButton(VisualElement root, string sortingKey, Action action) : base(root)
        {
            this.sortingKey = sortingKey;
            sortingScreenButton = root.AssertQ<Button>("ButtonBackground");

            sortingScreenButton.Clicked(() =>
            {
                action?.Invoke();
            });

            var label = root.AssertQ<Label>("Label");
            label.text = SortSettingsOptions.GetSortKeyText(sortingKey);
            
            var icon = root.AssertQ<Image>("Icon");
            icon.vectorImage = Resources.Load<VectorImage>(GetIconPath(sortingKey));
        }

        public void UpdateVisualState(string selectedSortingKey)
        {
            // Only the button whose key equals the selected key gets the selected class; all
            // others lose it.
            selected = sortingKey == selectedSortingKey;
            sortingScreenButton.EnableInClassList("selected", selected);
        }

        public void ResetSelection()
        {
            selected = false;
            sortingScreenButton.EnableInClassList("selected", selected);
        }

        /// <summary>
        /// Maps a sort key to a Resources path; keys without an icon, unknown keys and null all
        /// yield null.
        /// </summary>
        private static string GetIconPath(string sortKey)
        {
            var iconPath = sortKey switch
            {
                "duration" => null,
                "difficulty" => null,
                "latest" => null,
                "rating" => "Images/Vector/icon-star-outline",
                "distance" => "Images/Vector/icon-distance",
                "eta" => "Images/Vector/icon-stopwatch",
                "elevation" => "Images/Vector/icon-elevation",
                "onlineRiders" => "Images/Vector/icon-user-bigger",
                "name" => "Images/Vector/icon-alphabet",
                "published_at" => "Images/Vector/icon-calendar",
                "order" => "Images/Vector/icon-user",
                null => null,
                _ => null
            };

            return iconPath;
        }
    }
}
