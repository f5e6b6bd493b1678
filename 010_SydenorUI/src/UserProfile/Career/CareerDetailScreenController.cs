/*
 * Reads career data from a CareerManager resolved through Caliburn.Micro IoC and pushes it into
 * the CareerDetailScreenBase on the same object. On Start it fills the level and distribution, the
 * lifetime experience and the timeline. A delivered CareerHistogramRefreshedMessage refreshes only
 * the level and distribution. It also resolves the authenticated career info URL for the more-info
 * button and falls back to the public URL.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Histogram;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Screens;
using System.Threading.Tasks;
using System.Linq;
using Sydenor.Backend.Career.CareerInfo;
using UnityEngine;

namespace Sydenor.UI.UserProfile.Career
{
    public class CareerDetailScreenController : AppScreenController,
        IHandle<CareerHistogramRefreshedMessage>
    {
        private CareerDetailScreenBase screen;
        private CareerManager careerManager;
        private SydenorUrlProvider urlProvider;

        protected override void Awake()
        {
            base.Awake();

            screen = GetComponent<CareerDetailScreenBase>();
            careerManager = IoC.Get<CareerManager>();
            urlProvider = IoC.Get<SydenorUrlProvider>();
        }
        
        protected override void Start()
        {
            base.Start();

            UpdateCareerData();
            UpdateLifetimeExperience();
            UpdateCareerTimeline();
        }
        
        #region Main methods
        
        public async Task RedirectToCareerInfo()
        {
            try
            {
                // The URL request is awaited, so the controller may be destroyed by the time it
                // returns, and the check below stops a browser from opening then.
                var url = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.MyCareer);
                if (IsDestroyed)
                {
                    return;
                }
                // An exception from either GetAuthUrl or OpenUrl lands in the catch below, which
                // opens the public URL instead.
                UIUtils.OpenUrl(url);
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.MyCareer.ToPublic()));
            }
        }
        
        #endregion

        #region Update methods
        
        /// <summary>
        /// Any missing lookup returns before the screen is touched, so the level view and the graph
        /// are never partly updated.
        /// </summary>
        private void UpdateCareerData()
        {
            //  Find current main level and level number
            var currentLevelType = careerManager.GetCurrentMainLevel();
            if (currentLevelType == null) return;
            
            var currentLevel = careerManager.GetCurrentLevel();
            if (currentLevel == null) return;
            
            var levelNum = GetCurrentCareerLevel();
            if (levelNum == -1) return;
            
            // This may be null when the level has no history; ReachedAt is then passed on as null.
            var completion = careerManager.GetLevelHistory(currentLevel.Id);

            var percentile = careerManager.GetCurrentLevelPercentile();

            var levelDistribution = careerManager.GetCareerLevelsDistribution();

            // Examples: level 3 with 10 distribution entries gives 3. Level 7 with 5 entries gives
            // 5, so the last bar is highlighted. A null distribution gives -1, which the
            // distribution view treats as no data.
            var croppedLevelNum = Math.Min(levelNum, levelDistribution?.Length ?? -1);
            screen.SetCareerData(currentLevelType, levelNum, croppedLevelNum, completion?.ReachedAt, percentile);

            UpdateLevelDistributionData(levelDistribution);
        }

        private void UpdateLevelDistributionData(float[] distribution)
        {
            screen.SetDistributionGraphData(distribution);
        }

        private void UpdateLifetimeExperience()
        {
            var careerInfo = careerManager.GetCareerInfo();
            if (careerInfo == null) return;

            screen.SetLifetimeExperience(careerInfo.ExperienceOverall);
        }
        
        private void UpdateCareerTimeline()
        {
            screen.SetCareerTimelineData(careerManager);
        }
        
        /// <summary>
        /// Backend uses zero-based levels, we use 1-based
        /// </summary>
        private int GetCurrentCareerLevel()
        {
            careerManager.GetCurrentLevel(out var index);
            // The -1 "no level" result passes through unchanged. Index 0 becomes level 1.
            return index == -1 ? -1 : index + 1;
        }
        
        #endregion
        
        #region Test methods

        /// <summary>
        /// Reruns the same three refreshes that Start performs, on demand.
        /// </summary>
        public void UpdateCareerTest()
        {
            UpdateCareerData();
            UpdateLifetimeExperience();
            UpdateCareerTimeline();
        }
        
        #endregion

        #region IHandle

        /// <summary>
        /// Ignores messages that arrive after destruction and null messages. Only the level and
        /// distribution refresh; experience and timeline keep their values.
        /// </summary>
        public void Handle(CareerHistogramRefreshedMessage message)
        {
            if (IsDestroyed)
            {
                return;
            }
            
            if (message != null)
            {
                this.UpdateCareerData();
            }
        }
        
        #endregion
    }
}
