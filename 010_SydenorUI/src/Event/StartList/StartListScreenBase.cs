using System.Threading.Tasks;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Models;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Title;
using PeldaRia.Logging;
using PeldaRia.UI;
using PeldaRia.UI.ListView;
using PeldaRia.Utils.Clocks;
using UnityEngine;
using UnityEngine.EventSystems;
using EventType = Sydenor.Backend.Event.Model.EventType;

namespace Sydenor.UI.Event.StartList
{
    /// <summary>
    /// Base for start-list screens. The left column holds a filter bar and a rider list, and the
    /// right column holds a shared 3D rider model, a rider detail card and a loading indicator;
    /// subclasses supply the title view. Awake adds the StartListScreenController. Initialize wires
    /// filter actions to that controller and list selection to UpdateRightColumn. UpdateRightColumn
    /// fills the detail card and asks the controller to load the rider's avatar setup, which comes
    /// back through ShowUserSetup. LayoutChildren splits the width into two halves with 10 px on
    /// each side of the centre.
    /// </summary>
    public abstract class StartListScreenBase : BaseScreen
    {
        /// <summary>
        /// This margin is subtracted from the list height in LayoutChildren, leaving room below the
        /// columns.
        /// </summary>
        protected virtual int BottomMargin { get; } = 88;

        private StartListUserDetailView userDetailView;

        protected TitleViewBase titleView;
        protected RacersListView racersListView;
        protected UIRect rightColumnRect;
        protected UIWaitingIndicatorView waitingIndicator;
        protected UIRect waitingIndicatorAvatarRect;
        protected UIWaitingIndicatorView waitingIndicatorAvatar;
        protected RenderedRiderModelView modelView;

        public RacersFilterView RacersFilterView { get; private set; }
        public StartListScreenController Controller { get; private set; }

        protected abstract TitleViewBase CreateTitleView();

        protected override void Awake()
        {
            base.Awake();

            Controller = AddComponent<StartListScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateBackgroundImage();

            CloseOnEscape = true;

            titleView = CreateTitleView();
            titleView.SetTitle(I18n.Dashboard.Get("onlineRacesStartList"));
            titleView.CloseButtonAction = Close;

            racersListView = UIRect.Create<RacersListView>(transform);
            racersListView.Size = new Vector2(447, 536);
            racersListView.CornerRadius = new Vector4(0, 0, 16, 16);
            racersListView.MaskChildren = true;
            racersListView.BackgroundColor = global::Sydenor.UI.Common.Consts.Colors.White25;

            racersListView.OnItemSelected.AddListener(OnRacerListItemSelected);
            // The screen controller pushes filtered and sorted riders into the list through this
            // controller, so it must be set before data loads.
            Controller.RacersListViewController = racersListView.Controller;

            RacersFilterView = UIRect.Create<RacersFilterView>(transform);
            RacersFilterView.Size = new Vector2(447, 44);
            RacersFilterView.CornerRadius = new Vector4(16, 16, 0, 0);

            RacersFilterView.OrderAction = Controller.SetOrder;
            RacersFilterView.OrderTypeAction = Controller.SetOrderType;
            RacersFilterView.SearchAction = Controller.Search;

            rightColumnRect = UIRect.Create<UIRect>(transform, nameof(rightColumnRect));
            // The model view is one shared instance, reparented into this screen's right column
            // and kept hidden until a rider's setup has loaded.
            modelView = RenderedRiderModelView.SharedInstance;
            modelView.Parent = rightColumnRect.transform;
            modelView.Active = false;
            modelView.RaycastTarget = false;

            userDetailView = UIRect.Create<StartListUserDetailView>(rightColumnRect.transform, nameof(userDetailView));
            userDetailView.Size = new Vector2(447, 116);

            waitingIndicator = UIRect.Create<UIWaitingIndicatorView>(transform);
            waitingIndicator.SetTarget(this);

            waitingIndicatorAvatarRect = UIRect.Create<UIRect>(rightColumnRect.transform);
            waitingIndicatorAvatar = UIRect.Create<UIWaitingIndicatorView>(waitingIndicatorAvatarRect.transform);
            waitingIndicatorAvatar.SetTarget(waitingIndicatorAvatarRect);
            waitingIndicatorAvatar.BackgroundColor = Color.clear;
        }

        protected override void OnDestroy()
        {
            // The shared instance is destroyed only if it is still parented here. A screen that
            // has since taken it over keeps it.
            if (modelView != null && modelView.Parent == rightColumnRect.transform)
            {
                RenderedRiderModelView.DestroySharedInstanceImmediate();
            }

            base.OnDestroy();
        }

        private void OnRacerListItemSelected(int section, int row)
        {
            // The section is ignored, and the row indexes directly into the controller's Data
            // list, which is in the same order as the sorted rows.
            var racer = racersListView.Controller.Data[row];
            UpdateRightColumn(racer);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            titleView.Width = Width;

            // For example, with Width 1000 the filter bar and list end at x = 490, and the right
            // column starts at 510.
            RacersFilterView.Right = Width * 0.5f - 10;
            RacersFilterView.Top = titleView.Height;

            // For example, Height 800 with an 80 px title gives 800 − 80 − 44 − 88 = 588 for the
            // list.
            racersListView.Height = Height - titleView.Height - RacersFilterView.Height - BottomMargin;
            racersListView.Right = Width * 0.5f - 10;
            racersListView.Top = RacersFilterView.Bottom;

            // The right column copies the list's width and the combined height of filter bar and
            // list, so both columns line up.
            rightColumnRect.Size = new Vector2(racersListView.Width, RacersFilterView.Height + racersListView.Height);
            rightColumnRect.Left = Width * 0.5f + 10;
            rightColumnRect.Top = titleView.Height;

            modelView.Resize(racersListView.Width, racersListView.Height + RacersFilterView.Height);
            modelView.Position = new Vector2(0, 0);
            
            // The avatar indicator covers exactly the model area, so the spinner replaces the
            // model while it loads.
            waitingIndicatorAvatarRect.Size = modelView.Size;
            waitingIndicatorAvatarRect.Position = modelView.Position;

            userDetailView.Layout(0, 1, 0, 1, 0, 0, 0, 0);
        }

        public virtual void ShowLoading(bool show)
        {
            if (show)
            {
                waitingIndicator.Show(Close);
            }
            else
            {
                waitingIndicator.Hide();
            }
        }

        private void UpdateRightColumn(EventRider racer)
        {
            userDetailView.SetUserData(racer);
            Controller.LoadUserSetup(racer.FirebaseUid);
        }

        /// <summary>
        /// The model is hidden behind a spinner while it is set up. The IsDestroyed check stops the
        /// screen's views being touched if the screen closed during the await.
        /// </summary>
        public async Task ShowUserSetup(UserAvatarSetup userSetup)
        {
            waitingIndicatorAvatar.Show(null);
            modelView.Active = false;

            await modelView.Setup(userSetup);
            if (IsDestroyed()) return;

            modelView.Active = true;
            waitingIndicatorAvatar.Hide();
        }

        /// <summary>
        /// For group rides, the title switches from the start-list text to a participants title
        /// once event data has loaded.
        /// </summary>
        public void UpdateOnDataLoad()
        {
            if (Controller.EventData.Type == EventType.GroupRide)
            {
                titleView.SetTitle(I18n.Dashboard.Get("groupRideParticipants"));
                NeedsLayoutChildren = true;
            }
        }
    }
}
