/*
 * Overlay screen that lists nearby riders from a fetch callback so the user can pick one to
 * follow. Only NetRider, VirtualRider and TestRider entries are listed. Once the search text has
 * at least three characters, a rider stays only if its username contains every space-separated
 * word. The list is rebuilt only when the filtered riders differ from the last set. Rows come from
 * an object pool and carry the rider's uid in userData, which the click and focus handlers read.
 * After each rebuild, keyboard navigation is rescanned and focus is put back on the previously
 * focused rider when it is still listed. While a search is typed, the list refreshes every three
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Sydenor.Backend.Career;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Common;
using UnityEngine.Pool;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.FindRider
{
    [PublicAPI]
    public class FindRiderScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Sets the pool's default capacity; at most 20 rows (this value minus 10) are drawn.
        /// </summary>
        private const int MaxRidersToShow = 30;
        private const int RefreshIntervalMs = 3000;
        private const string RiderItemUssClass = "menu-item";

        private Button closeButton;
        private Button clearSearch;
        private TextFieldContainer searchInput;
        private ScrollView scrollView;
        private VisualTreeAsset riderElementTemplate;
        private ObjectPool<VisualElement> riderElementPool;
        /// <summary>
        /// The riders last drawn; each update compares against this list to skip rebuilds when
        /// nothing changed.
        /// </summary>
        private readonly List<IRouteRider> riders = new List<IRouteRider>();

        private Action<string> onFollowAction;
        private Func<IList<IRouteRider>> fetchRidersList;
        private CareerManager careerManager;
        private Action closeMenuAction;
        
        /// <summary>
        /// Updated whenever a row gains focus, so focus can return to the same rider after the rows
        /// are refilled.
        /// </summary>
        private string lastFocusedRiderUid;

        protected override bool ApplySafeRightOffset => true;

        #region Public API

        /// <summary>
        /// UpdateRiders reads the search field and the pool, so LoadViews must have run before Init
        /// is called.
        /// </summary>
        public void Init(
            Func<IList<IRouteRider>> newFetchRidersList,
            Action<string> newOnFollowAction,
            Action closeMenu)
        {
            fetchRidersList = newFetchRidersList;
            onFollowAction = newOnFollowAction;
            closeMenuAction = closeMenu;
            
            careerManager = Caliburn.Micro.IoC.Get<CareerManager>();

            UpdateRiders();
        }

        public override void OnEscape()
        {
            ForceClose();
        }

        #endregion
        
        #region Private methods
        
        protected override void LoadViews()
        {
            base.LoadViews();

            closeButton = root.AssertQ<Button>("CloseButton");
            clearSearch = root.AssertQ<Button>("SearchClear");

            searchInput = new TextFieldContainer(root.AssertQ("SearchContainer"));

            scrollView = root.AssertQ<ScrollView>("List");
            // The first child in the layout is only a sample row used as the template. The list
            // must contain at least one child here, or First throws. The list is emptied right
            // after.
            riderElementTemplate = scrollView.Children().First().GetTemplate();

            scrollView.Clear();

            // Taking a row from the pool shows it and releasing hides it; no destroy action is
            // given. Capacity starts at 30 and the pool keeps at most 100 released rows.
            riderElementPool = new ObjectPool<VisualElement>(
                CreateItem,
                e => e.SetDisplay(true),
                e => e.SetDisplay(false),
                null,
                true,
                MaxRidersToShow,
                MaxRidersToShow + 70
            );

            // Clicking the backdrop closes both this screen and the parent menu, while the close
            // button only closes this screen.
            root.AssertQ("ClickBackground").Clicked(ForceClose);

            searchInput.RegisterValueChangedCallback(OnTextChanged);
            clearSearch.Clicked(ClearSearchInput);

            closeButton.Clicked(GoBack);

            root.schedule.Execute(PeriodicUpdateRiders).Every(RefreshIntervalMs);

            UpdateClearButton();
        }

        /// <summary>
        /// The handlers read userData when the event fires, not when the row is created, so a
        /// pooled row always reports the rider it currently shows.
        /// </summary>
        private VisualElement CreateItem()
        {
            var container = riderElementTemplate.CloneTree();
            var button = container.AssertQ<VisualElement>(className: RiderItemUssClass);
            
            button.RegisterCallback<FocusEvent>(_ =>
            {
                lastFocusedRiderUid = button.userData as string;
            });
            
            button.Clicked(() => onFollowAction?.Invoke(button.userData as string));

            return container;
        }

        private void SetItemData(IRouteRider rider, VisualElement item)
        {
            item.AssertQ<Label>("UserName").text = rider.Username;
            item.AssertQ<RemoteImage>("ProfileImage").Url = rider.AvatarUrl;

            var button = item.AssertQ(className: RiderItemUssClass);
            button.userData = rider.FirebaseUid;

            var levelViewModel = careerManager.GetLeveViewModelByIndex(rider.CareerLevelIndex);
            var levelElement = item.AssertQ<LevelBadge>();
            // When the career level has no view model, the badge is hidden rather than left
            // showing a previous rider's level.
            levelElement.SetDisplay(levelViewModel != null);

            if (levelViewModel != null)
            {
                levelElement.SetLevel(levelViewModel);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
        }

        /// <summary>
        /// The riderFocused flag is captured before the rows change; focus is moved only when a
        /// rider row had focus. That rider's row is refocused if it is still present, otherwise the
        /// search field.
        /// </summary>
        private void RefreshNavigation(bool riderFocused)
        {
            ReScan();

            if (riderFocused)
            {
                if (string.IsNullOrEmpty(lastFocusedRiderUid))
                {
                    Focus(searchInput.Root);
                }
                else
                {
                    var riderButton = scrollView.contentContainer.Query(classes: RiderItemUssClass).ToList().FirstOrDefault(x =>
                        x.userData is string id && id == lastFocusedRiderUid);
                    
                    if (riderButton != null)
                    {
                        Focus(riderButton);
                    }
                    else
                    {
                        Focus(searchInput.Root);
                    }
                }
            }

            if (Platform.IsTvOs)
            {
                RefreshOrFocusDefault();
            }
        }

        #endregion

        #region Riders List

        private void OnTextChanged(ChangeEvent<string> evt)
        {
            UpdateClearButton();
            UpdateRiders();
        }

        private void UpdateClearButton()
        {

            var empty = string.IsNullOrEmpty(searchInput.Text);

            // StyleKeyword.Null clears the inline visibility, so the stylesheet decides how a
            // non-empty field's button looks.
            clearSearch.style.visibility = empty ? Visibility.Hidden : StyleKeyword.Null;
            clearSearch.SetSoftEnabled(!empty);
        }

        /// <summary>
        /// With an empty search, the timer does not refetch the list.
        /// </summary>
        private void PeriodicUpdateRiders()
        {
            if (!string.IsNullOrEmpty(searchInput.Text))
            {
                UpdateRiders();
            }
        }

        private void UpdateRiders()
        {
            var searchText = searchInput.Text;
            // A missing fetch callback or a null result gives an empty list.
            var allRiders = fetchRidersList?.Invoke() ?? new List<IRouteRider>();
            var filtered = allRiders.Where(x => x is NetRider or VirtualRider or TestRider).ToList();

            // Shorter queries do not filter: "ab" still lists every eligible rider.
            if (!string.IsNullOrWhiteSpace(searchText) && searchText.Length >= 3)
            {
                filtered = filtered.Where(x => FilterRider(x, searchText)).ToList();
            }

            if (riders.SequenceEqual(filtered))
                return;

            riders.Clear();
            riders.AddRange(filtered);

            // Read before rows are added or removed.
            var riderButtonFocused = root.focusController.focusedElement is VisualElement element &&
                                     element.ClassListContains(RiderItemUssClass);

            // Rows are added or removed only at the end until the count matches; then every row is
            // rebound to its rider in order.
            var itemsToDraw = riders.Take(MaxRidersToShow - 10).ToList();

            while (scrollView.childCount < itemsToDraw.Count)
            {
                scrollView.contentContainer.Add(riderElementPool.Get());
            }

            while (scrollView.childCount > itemsToDraw.Count)
            {
                var lastIdx = scrollView.childCount - 1;
                var lastElement = scrollView.contentContainer[lastIdx];
                scrollView.contentContainer.RemoveAt(lastIdx);
                riderElementPool.Release(lastElement);
            }

            for (int i = 0; i < itemsToDraw.Count; i++)
            {
                SetItemData(itemsToDraw[i], scrollView.contentContainer[i]);
            }

            RefreshNavigation(riderButtonFocused);
        }

        /// <summary>
        /// Every word must match, in any order and ignoring case: "jo sm" keeps "John Smith" but
        /// drops "John Doe".
        /// </summary>
        private bool FilterRider(IRouteRider rider, string searchText)
        {
            var searches = searchText.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            foreach (var search in searches)
            {
                if (!rider.Username.Contains(search, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            
            return true;
        }
        
        #endregion

        #region Button Actions

        private void GoBack()
        {
            Close();
        }

        private void ForceClose()
        {
            Close();
            closeMenuAction?.Invoke();
        }

        private void ClearSearchInput()
        {
            searchInput.Text = string.Empty;
            Focus(searchInput.Root);
        }

        #endregion

        #region UI Navigation

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Going down from the search field or its clear button enters the rider rows. Rows
            // move within the list, and going up from the top row returns to the search field.
            navigation.Default = searchInput;

            var riderButtons = scrollView.contentContainer.Query(classes: RiderItemUssClass).ToList();
            var inputSearch = searchInput.Root;

            closeButton.Navigation(navigation)
                .Down(inputSearch);

            inputSearch.Navigation(navigation)
                .Up(closeButton)
                .Down(scrollView.contentContainer)
                .Right(clearSearch);

            clearSearch.Navigation(navigation)
                .Up(closeButton)
                .Left(inputSearch)
                .Down(scrollView.contentContainer);

            for (int i = 0; i < riderButtons.Count; i++)
            {
                riderButtons[i].Navigation(navigation)
                    .Up(scrollView.contentContainer, inputSearch)
                    .Down(scrollView.contentContainer);
            }
        }

        #endregion
    }
}
