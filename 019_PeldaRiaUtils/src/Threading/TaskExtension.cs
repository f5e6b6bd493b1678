/*
 * Null-tolerant check that a task finished with neither a fault nor a cancellation.
 */
using System.Threading.Tasks;

namespace PeldaRia.Utils.Threading
{
    public static class TaskExtension
    {
        public static bool IsCompletedSuccessfully(this Task task)
        {
            return task != null && task.IsCompleted && !task.IsCanceled && !task.IsFaulted;
        }
    }
}
