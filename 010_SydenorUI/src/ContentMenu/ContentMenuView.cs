/*
 * Vertical side menu that owns a list of buttons, lays them out in top, middle and bottom groups
 * and links them into directed navigation. AddButton names, styles and registers each button and
 * routes its click to a ContentMenuController added in Awake. LayoutChildren stacks top buttons
 * down from the top edge and bottom buttons up from near the lower edge. It then centres the
 * middle buttons between the two groups, using the gap from GetButtonSpacing and shrinking buttons
 * to compact height when the column is too short. SelectButton marks the buttons whose address
 * matches the current screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IEVO.UI.uGUIDirectedNavigation;
using JetBrains.Annotations;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.ContentMenu.Buttons;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.ContentMenu
{
    public class ContentMenuView : UIView
    {
        /// <summary>
        /// Both the offset of the first top button and the upper limit on the gap between middle
        /// buttons.
        /// </summary>
        private const float MaxButtonSpacing = 40f;

        private const string MenuButtonName = "menu";
        private const string BackButtonName = "back";
        private const string SearchButtonName = "search";
        private const string HomeButtonName = "home";
        private const string ChallengesButtonName = "challenges";
        private const string RoutesButtonName = "routes";
        private const string EventsButtonName = "events";
        private const string WorkoutsButtonName = "workouts";
        private const string NewContentButtonName = "new";
        
        /// <summary>
        /// Every created button in creation order; layout, selection, navigation and ClearButtons
        /// all read this list, and its count keeps GameObject names distinct.
        /// </summary>
        private readonly List<BaseContentMenuButton> buttons = new List<BaseContentMenuButton>();
        
        private ContentMenuController controller;

        protected override void Awake()
        {
            base.Awake();
            // Created here so AddButton can hand clicks to it and AddUserProfileButton can read
            // its user data.
            this.controller = AddComponent<ContentMenuController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            BackgroundColor = Colors.Design3.NonContextual.DarkInkBlue.Default;
            Size = new Vector2(136, 1000);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // Every button, visible or not, is stretched to the menu width and reset to its
            // preferred height, so compact sizing from an earlier pass is undone on each layout.
            buttons.ForEach(b =>
            {
                b.Size = new Vector2(Width, b.PreferredHeight);
                b.Left = 0;
            });
            
            var visibleButtons = buttons.Where((x) => x.Active).ToList();
            var topButtons = visibleButtons.Where(b => b.Order == ContentMenuOrder.Top).ToList();
            var middleButtons = visibleButtons.Where(b => b.Order == ContentMenuOrder.Middle).ToList();
            var bottomButtons = visibleButtons.Where(b => b.Order == ContentMenuOrder.Bottom).ToList();
            
            // Top buttons stack downward from 40: with a 90-high first button, the second starts
            // at 130.
            float spaceLeft = MaxButtonSpacing;
            foreach (var b in topButtons)
            {
                b.Top = spaceLeft;
                spaceLeft += b.Height;
            }
        
            // Bottom buttons stack upward from 26 above the lower edge, so the first bottom button
            // sits lowest.
            spaceLeft = Height - 26;
            foreach (var b in bottomButtons)
            {
                b.Bottom = spaceLeft;
                spaceLeft -= b.Height;
            }
        
            // The spacing is measured with the preferred heights set above, before any compact
            // shrinking.
            var spacing =  GetButtonSpacing(out var needCompactSize);
            
            if (needCompactSize)
            {
                // In compact mode only middle and bottom ContentMenuButtons and top
                // UserMenuButtons shrink, and each bottom ContentMenuButton is moved to end at the
                // lower edge.
                middleButtons.OfType<ContentMenuButton>().ForEach(x => x.Height = x.CompactHeight);
                topButtons.OfType<UserMenuButton>().ForEach(x => x.Height = x.CompactHeight );
                bottomButtons.OfType<ContentMenuButton>().ForEach(x =>
                {
                    x.Height = x.CompactHeight;
                    x.Bottom = Height;
                });
            }
            
            // The free band runs from the last top button's Bottom to the first bottom button's
            // Top, falling back to 40 and Height - 26 when a group is empty.
            float minTop =  topButtons.LastOrDefault()?.Bottom ?? MaxButtonSpacing;
            float maxTop = bottomButtons.FirstOrDefault()?.Top ?? Height - 26;
            // The stack counts one gap fewer than buttons: three 90-high buttons with a gap of 20
            // give 310.
            float middleButtonsHeight = middleButtons.Sum(x => x.Height + spacing) - spacing;
            // Centres the stack in the band: with minTop 130, maxTop 894 and a 310-high stack, the
            // first middle button starts at 130 + (764 - 310) / 2 = 357.
            spaceLeft =  minTop + (maxTop - minTop - middleButtonsHeight) / 2;
            foreach (var b in middleButtons)
            {
                b.Top = spaceLeft;
                spaceLeft += b.Height + spacing;
            }
        }

        /// <summary>
        /// Returns the gap between middle buttons and reports through needCompactSize whether they
        /// must shrink; the free space is the height minus middle and bottom button heights and a
        /// fixed 308.
        /// </summary>
        private float GetButtonSpacing(out bool needCompactSize)
        {
            needCompactSize = false;
            var visibleButtons = buttons.Where(x => x.Active).ToList();
            var middleButtons = visibleButtons.Where(x => x.Order == ContentMenuOrder.Middle).ToList();
            float middleButtonsHeight = middleButtons.Sum(x => x.Height);
            float bottomButtonsHeight = visibleButtons.Where(x => x.Order == ContentMenuOrder.Bottom).ToList().Sum(x => x.Height);
            var middleSpace = Height - middleButtonsHeight - 308 - bottomButtonsHeight;
            // For Height 1000, five 90-high middle buttons and one 90-high bottom button,
            // middleSpace is 1000 - 450 - 308 - 90 = 152, so compact mode is not needed.
            if (middleSpace + 154 < 0)
            {
                needCompactSize = true;
                middleButtonsHeight = middleButtons.Sum((x) => x is ContentMenuButton y ? y.CompactHeight : x.Height);
                // The compact retry leaves bottom heights out of the sum; if it still does not
                // fit, a warning is logged and the gap is 0 while needCompactSize stays true.
                middleSpace = Height - middleButtonsHeight - 308;
                if (middleSpace + 154 < 0)
                {
                    log.Warn($"Content menu buttons won't fit into the content menu with height {Height}");
                    return 0;
                }
            }

            // With fewer than two middle buttons there is no gap to size, which also keeps the
            // division below from dividing by zero.
            if (middleButtons.Count < 2)
                return 0;
            
            // The gap is the smaller of half the height minus the stack and middleSpace, split
            // over the gaps and capped at 40: for the example above, min(500 - 450, 152) / 4 =
            // 12.5.
            float centerDistance =  Height / 2;
            if (centerDistance > middleButtonsHeight)
            {
                return Mathf.Min(Mathf.Min(centerDistance - middleButtonsHeight, middleSpace) / (middleButtons.Count - 1), MaxButtonSpacing);

            }

            return 0;
        }
        
        public void SelectButton(IScreenAddress address)
        {
            // Buttons without an address are always deselected, and only buttons whose flag
            // actually changes run SelectionChanged.
            buttons.Where(button => button != null).ForEach(b => b.Selected = b.Address?.Equals(address) ?? false);
        }

        private T AddButton<T>(string label, string iconUrl, ContentMenuOrder order, string buttonName) where T : BaseContentMenuButton
        {
            // For example, the second button named home becomes menuhome_1; a null label or icon
            // path skips that part of the setup.
            var button = Create<T>(transform, $"menu{buttonName}_{buttons.Count}");

            if (label != null)
            {
                button.Text = label;
                LabelFactory.Design3.Style(button.Label, LabelStyles.Text18Bold);
                button.Label.TrimSize();
            }

            if (iconUrl != null)
            {
                button.Icon = Resources.Load<Sprite>(iconUrl);
            }
            // The lambda captures this button, so the controller receives the one that was
            // clicked.
            button.Action += () => controller.ButtonClicked(button);
            button.Order = order;
            button.AddAddressableButtonAnalytics();
            buttons.Add(button);
            return button;
        }

        private T AddButton<T>(IScreenAddress address, string label, string iconUrl, ContentMenuOrder order, string buttonName) where T : ContentMenuButton
        {
            // Shares the common setup and then stores the address that SelectButton compares
            // against.
            var button = AddButton<T>(label, iconUrl, order, buttonName);
            button.Address = address;
            return button;
        }

        public ContentMenuButton AddButton(IScreenAddress address, string label, string iconUrl,
            ContentMenuOrder order, string buttonName)
        {
            return AddButton<ContentMenuButton>(address, label, iconUrl, order, buttonName);
        }

        public void ClearButtons()
        {
            // Destroys each GameObject before emptying the list, so later button names count from
            // 0 again.
            buttons.ForEach((button) => Destroy(button.gameObject));
            buttons.Clear();
        }

        public void AddBackButton()
        {
            // Uses the overload without an address, with no label and only an arrow icon, so
            // SelectButton never selects this button.
            AddButton<BackContentMenuButton>(null, "Images/Design3/icon-arrow-left", ContentMenuOrder.Top, BackButtonName);
        }
        
        public void AddUserProfileButton()
        {
            // The profile button has a translated label and no icon; Set receives the controller's
            // user data and a new user menu address.
            AddButton<UserMenuButton>(I18n.Get("ContentMenuViewMenuButton"), null, ContentMenuOrder.Top, MenuButtonName)
                .Set(controller.UserData, new UserMenuScreenAddress());
        }
        
        private List<Node> GetNodes(UINavigation navigation)
        {
            // Registers every listed button, active or not, with automatic movement in three
            // preset directions and the fourth disabled.
            return buttons.Select(button => navigation.Add(button.ButtonComponent, null, true, null,
                new Node.ModePreset(DirectedNavigationType.Value.Automatic, DirectedNavigationType.Value.Automatic,
                    DirectedNavigationType.Value.Automatic, DirectedNavigationType.Value.Disabled))).ToList();
        }
        
        public ( Node border,  List<Node> rightList) GetBorderNodes(UINavigation navigation)
        {
            // With no buttons, both results are null.
            if (buttons.Count == 0)
                return (null, null);
            var nodes = GetNodes(navigation);
            var returnNode = nodes[0];
            // A single button serves as both the border node and the whole right-hand list.
            var rightList = nodes.Count <= 1 ? new List<Node>() {nodes[0]} : nodes.Skip(1).ToList();
            return (returnNode, rightList);
        }
        
        /// <summary>
        /// Every node after the first points right to rightList; the first has no up neighbour and
        /// also points right, and when there are several nodes the last has no down neighbour.
        /// </summary>
        public void Navigation([NotNull] UINavigation navigation, Node topRightNeighbour, Node rightNeighbour,
            List<Node> rightList)
        {
            var nodes = GetNodes(navigation);
            if (rightList != null)
                nodes.Skip(1).ForEach((node) => node.Right(rightList));
            if (nodes.Count > 0)
            {
                nodes[0].Up(null).Right(rightList);
                if (nodes.Count > 1)
                {
                    nodes[nodes.Count - 1].Down(null);
                }
            }

            // The count check runs first, so First never sees an empty list; the button is then
            // tested with Unity's object truth check.
            if (nodes.Count == 1 && buttons.First())
            {
                // A lone button lets down movement reach the right-hand list.
                nodes[0].Down(rightList, directivity: 0.5f);
            }
        }

        /// <summary>
        /// Adds the profile button at the top, five dashboard tab buttons in the middle and the
        /// new-content button at the bottom; list order sets their order in layout and navigation.
        /// </summary>
        public static void MainContentMenuSetup(ContentMenuView menu)
        {
            menu.AddUserProfileButton();

            menu.AddButton(new DashboardScreenAddress(DashboardScreenTab.HomeTab), I18n.Get("ContentMenuViewHomeButton"),
                "Images/Design3/icon-home", ContentMenuOrder.Middle, HomeButtonName);

            menu.AddButton(new DashboardScreenAddress(DashboardScreenTab.ChallengesTab),
                I18n.Get("ContentMenuViewChallengesButton"), "Images/Design3/icon-challenges", ContentMenuOrder.Middle, ChallengesButtonName);

            menu.AddButton(new DashboardScreenAddress(DashboardScreenTab.RouteTab), I18n.Get("ContentMenuViewRoutesButton"),
                "Images/Design3/icon-route", ContentMenuOrder.Middle, RoutesButtonName);

            menu.AddButton(new DashboardScreenAddress(DashboardScreenTab.EventTab), I18n.Get("ContentMenuViewEventsButton"),
                "Images/Design3/icon-event", ContentMenuOrder.Middle, EventsButtonName);

            menu.AddButton(new DashboardScreenAddress(DashboardScreenTab.WorkoutTab),
                I18n.Get("ContentMenuViewWorkoutsButton"), "Images/Design3/icon-workout", ContentMenuOrder.Middle, WorkoutsButtonName);

            menu.AddButton(new DashboardScreenAddress(DashboardScreenTab.NewContentTab), I18n.Get("ContentMenuViewNewContent"),
                "Images/Design3/icon-new-content", ContentMenuOrder.Bottom, NewContentButtonName);
        }
    }
}
