/*
 * Loads user statistics once the view starts and hands them to the StatisticsView on the same
 * object. It also exposes the current user's unit system, which the view uses to format values.
 */
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Statistics;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Units;
using UnityEngine.Profiling;

namespace Sydenor.UI.UserProfile.Statistics
{
    public class StatisticsViewController : ViewController
    {
        private IUserProfileManager userProfileManager;
        private UserStatisticsManager manager;

        private StatisticsView view;
        
        /// <summary>
        /// Read from the current user on each access, so values reflect the unit system in force
        /// when rows are built.
        /// </summary>
        public UnitSystem UnitSystem => userProfileManager.GetUser().UnitSystem;

        protected override void Awake()
        {
            base.Awake();
            view = GetComponent<StatisticsView>();
            manager = IoC.Get<UserStatisticsManager>();
            userProfileManager = IoC.Get<IUserProfileManager>();
        }

        protected override void Start()
        {
            base.Start();
            LoadData();
        }

        private async void LoadData()
        {
            var statistics = await manager.GetUserStatisticsAsync();
            
            // The object may be destroyed while the request is awaited; the view is then left
            // untouched.
            if (IsDestroyed)
            {
                return;
            }
            
            // The result can be null; Set handles that by building no rows and still raising
            // DataChanged.
            view.Set(statistics);
        }
    }
}
