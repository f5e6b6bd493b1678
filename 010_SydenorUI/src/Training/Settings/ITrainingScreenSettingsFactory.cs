/*
 * Builds TrainingScreenSettings asynchronously from prepare settings data; the token allows
 * cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Utils.Training;

namespace Sydenor.UI.Training.Settings
{
    public interface ITrainingScreenSettingsFactory
    {
        Task<TrainingScreenSettings> CreateSettingsAsync(TrainingPrepareSettingsData settings, CancellationToken token);
    }

}
