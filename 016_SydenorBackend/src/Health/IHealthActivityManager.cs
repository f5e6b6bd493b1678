/*
 * Saves a training activity as a health activity, asynchronously, through its one method.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Utils.Training;

namespace Sydenor.Backend.Health
{
    public interface IHealthActivityManager 
    {
        Task SaveHealthActivityAsync(ITrainingActivity trainingActivity);
    }
}
