using Sydenor.Backend.Activity.Model;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Activity.Delayed
{
    public interface IActivityUploadStep
    {
        // Предикат: нужно ли шагу выполняться для данного состояния активности
        bool ShouldRun(ITrainingActivity activity);

        /// <summary>
        /// Counterpart to ShouldRun. ct allows the step to be cancelled part-way.
        /// </summary>
        Task RunAsync(ITrainingActivity activity, CancellationToken ct);
    }
}
