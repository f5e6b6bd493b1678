/*
 * Declares creating an activity from a training, with a backup flag that defaults to false.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training;

namespace Sydenor.Backend.Activity
{
    public interface ITrainingActivityFactory
    {
        public ITrainingActivity CreateActivity(ITraining training, bool asBackup = false);
    }
}
