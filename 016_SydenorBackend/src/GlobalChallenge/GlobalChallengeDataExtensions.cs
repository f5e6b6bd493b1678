/*
 * Answers questions about a challenge relative to its current stage, meaning the first stage in
 * list order whose state is Active. When no stage is active, each query returns a neutral value:
 * false, 0 or -1.
 */
using System.Linq;
using Sydenor.Backend.GlobalChallenge.Model;

namespace Sydenor.Backend.GlobalChallenge
{
    public static class GlobalChallengeDataExtensions
    {
        public static bool HasUserCompletedPreviousStage(this GlobalChallengeData data)
        {
            var currentStage = data.GetCurrentStage();
            if (currentStage == null) return false;

            var stageIndex = data.Stages.IndexOf(currentStage);
            // When the first stage is active there is nothing before it, so the user counts as
            // having completed the previous stage.
            if (stageIndex == 0) return true;

            var prevStage = data.Stages[stageIndex - 1];
            var userStage = data.UserData.Stages.FirstOrDefault(s => s.Id == prevStage.Id);
            // A previous stage with no matching user entry counts as not completed.
            return userStage?.Completed ?? false;
        }
        
        public static double GetCurrentStageContributedMeters(this GlobalChallengeData data)
        {
            var activeStage = data.GetCurrentStage();
            if (activeStage == null) return 0;

            var userStage = data.UserData.Stages.FirstOrDefault(s => s.Id == activeStage.Id);
            return userStage?.Meters ?? 0;
        }

        private static GlobalChallengeStageData GetCurrentStage(this GlobalChallengeData data)
        {
            return data.Stages.FirstOrDefault(s => s.State == GlobalChallengeStageState.Active);
        }

        public static int GetCurrentStageIndex(this GlobalChallengeData data)
        {
            // IndexOf on a null current stage gives -1.
            return data.Stages.IndexOf(data.GetCurrentStage());
        }
    }
}
