/*
 * Supplies a tutorial scenario without arguments, unlike IRideTutorialManager's typed lookup.
 */
using Sydenor.Backend.Tutorial.Model;

namespace Sydenor.Backend.WorkoutTutorial
{
    public interface IRideWorkoutTutorialManager
    {
        RideTutorialScenario GetRideTutorialScenario();
    }
}
