/*
 * Adapts a career manager to the career status provider interface while holding it only through a
 * weak reference, so this adapter does not keep the manager alive. Each query resolves the manager
 * anew and forwards to it. Once the manager has been collected, every query returns null and sets
 * its out index to -1.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Career.CareerInfo;
using Sydenor.Backend.Career.Levels;

namespace Sydenor.Backend.Career.Session
{
    public class CareerManagerCareerStatus : ICareerStatusProvider
    {
        private readonly WeakReference<CareerManager> weakManager;

        /// <param name="manager">Must be not null</param>
        /// <exception cref="ArgumentNullException"></exception>
        public CareerManagerCareerStatus(CareerManager manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // Only the weak reference is kept, so the manager's lifetime depends on its other
            // owners.
            weakManager = new WeakReference<CareerManager>(manager);
        }

        public CareerInfoData? GetCareerInfo() => Manager?.GetCareerInfo();

        public CareerLevelData? GetCurrentLevel(out int currentLevelIndex)
        {
            if (Manager is {} manager)
            {
                return manager.GetCurrentLevel(out currentLevelIndex);
            }

            // -1 marks that no level is known because the manager is gone, matching the null
            // return.
            currentLevelIndex = -1;
            return null;
        }


        public CareerLevelData? GetNextLevel(out int nextLevelIndex)
        {
            if (Manager is {} manager)
            {
                return manager.GetNextLevel(out nextLevelIndex);
            }

            nextLevelIndex = -1;
            return null;
        }

        public List<CareerAchievementData> GetCareerAchievements(Func<CareerAchievementData, bool> filter = null)
        {
            // Returns null, not an empty list, when the manager is gone.
            return Manager?.GetCareerAchievements(filter);
        }

        public CareerMainLevelData? GetCurrentMainLevel(out int currentMainLevelIndex)
        {
            if (Manager is {} manager)
            {
                return manager.GetCurrentMainLevel(out currentMainLevelIndex);
            }

            currentMainLevelIndex = -1;
            return null;
        }


        private CareerManager Manager
        {
            get
            {
                // TryGetTarget fails after the manager has been garbage-collected, and callers
                // above treat the resulting null as no data.
                if (!weakManager.TryGetTarget(out var manager))
                {
                    return null;
                }

                return manager;
            }
        }
    }
}
